using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows upgrade level and bonus for the items with IDItem 1, 2 and 3, as damage, armor and speed.
/// Start finds the three records once, and DisplayData recomputes and writes all texts on every
/// frame. The three records must exist, because DisplayData reads them without a null check.
/// </summary>
public class ItemInfoController : MonoBehaviour
{
	private ItemDb m_dbItemDamage;
	private ItemDb m_dbItemArmor;
	private	ItemDb m_dbItemSpeed;

	private int m_nCurrentGold;

	// Use this for initialization
	void Start ()
	{
		LoadData ();
		DisplayData ();
	}

	//Update is called once per frame
	void Update ()
	{
		DisplayData ();
	}

	private void LoadData ()
	{
		GameObject _goDatabase = GameObject.Find ("Database");
		ItemDb[] _oItemDbs = _goDatabase.GetComponent<ItemDbLoader> ().m_oItemDbList.ItemDbList;

		foreach (var _dbItem in _oItemDbs) {
			// If two records share an id, the later one wins.
			if (_dbItem.IDItem == 1) {
				m_dbItemDamage = _dbItem;
			}
			if (_dbItem.IDItem == 2) {
				m_dbItemArmor = _dbItem;
			}
			if (_dbItem.IDItem == 3) {
				m_dbItemSpeed = _dbItem;
			}
		}
	}

	/// <summary>
	/// Bonus = base × ((1 + UpIncrease/100)^UpLevel − 1); with Damage 10, 10% and level 2 it is
	/// 10 × (1.21 − 1) = 2.1. Level 0 gives +0.0.
	/// </summary>
	private void DisplayData ()
	{
		float _fCumulative = 1.0f;
		for (var i = 0; i < m_dbItemDamage.UpLevel; i++) {
			// Division by 100.0f keeps the rate fractional, so an UpIncrease of 15 multiplies by
			// 1.15 per level.
			_fCumulative *= (1.0f + m_dbItemDamage.UpIncrease / 100.0f);
		}
		float _fResult = 0;
		_fResult = m_dbItemDamage.Damage * (_fCumulative - 1.0f);

		// Reads as, e.g., "Lv. 2/5".
		transform.Find ("LevelDamage").GetComponent<Text> ().text = "Lv. " + m_dbItemDamage.UpLevel + "/" + m_dbItemDamage.UpMax;
		// "F1" gives one decimal, e.g. "+2.1".
		transform.Find ("ValueDamage").GetComponent<Text> ().text = "+" + _fResult.ToString ("F1");

		_fCumulative = 1.0f;
		for (var i = 0; i < m_dbItemArmor.UpLevel; i++) {
			_fCumulative *= (1.0f + m_dbItemArmor.UpIncrease / 100.0f);
		}
		// The armor bonus is written to the "ValueHP" text.
		_fResult = m_dbItemArmor.Armor * (_fCumulative - 1.0f);

		transform.Find ("LevelArmor").GetComponent<Text> ().text = "Lv. " + m_dbItemArmor.UpLevel + "/" + m_dbItemArmor.UpMax;
		transform.Find ("ValueHP").GetComponent<Text> ().text = "+" + _fResult.ToString ("F1");

		_fCumulative = 1.0f;
		for (var i = 0; i < m_dbItemSpeed.UpLevel; i++) {
			_fCumulative *= (1.0f + m_dbItemSpeed.UpIncrease / 100.0f);
		}
		_fResult = m_dbItemSpeed.Speed * (_fCumulative - 1.0f);

		transform.Find ("LevelSpeed").GetComponent<Text> ().text = "Lv. " + m_dbItemSpeed.UpLevel + "/" + m_dbItemSpeed.UpMax;
		transform.Find ("ValueSpeed").GetComponent<Text> ().text = "+" + _fResult.ToString ("F1");
	}
}
