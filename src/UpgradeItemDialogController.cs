/*
 * Shows the upgrade dialog for the item chosen in ThroughSceneVariables.g_nIDItemUpgrading and
 * performs the upgrade. Each time the dialog is enabled, LoadData reads the player's gold, the
 * item, and the skill sharing its IDItem from the Database object. DisplayData derives the cost
 * and the stat bonuses from compound percentage growth per level. UpgradeItem raises both levels,
 * deducts the cost last computed by DisplayData from three gold copies, saves the three records
 * and redraws.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpgradeItemDialogController : MonoBehaviour {
	private ItemDb m_dbItemUpgrading;
	private SkillDb m_dbSkillUpgrading;
	private int m_nCurrentGold;

	/// <summary>
	/// Cost of the next level, set by DisplayData and charged by UpgradeItem.
	/// </summary>
	private int m_nGoldUp;
	public string[] m_arTextAbilitySkillList;

	// Loads the item each time the dialog is shown.
	void OnEnable () {
		LoadData();
	}

	public void CloseUpgradeDialog () {
		// Hiding the parent means that showing it again re-runs OnEnable and reloads the data.
		transform.parent.gameObject.SetActive(false);
	}
	
	public void EffectOnUpgrade () {
		transform.Find("IconItem").Find("EffectUpgrade").GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"upgrade",false);
	}

	private void LoadData () {
		GameObject l_oDBObject = GameObject.Find("Database");
		ItemDb[] l_arDbItemList = l_oDBObject.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
		SkillDb[] l_arDbSkillList = l_oDBObject.GetComponent<SkillDbLoader>().m_oSkillDbList.SkillDbList;
		PlayerDb l_dbPlayer = l_oDBObject.GetComponent<PlayerDbLoader>().m_oPlayerDb;
		m_nCurrentGold = l_dbPlayer.Gold;

		foreach (ItemDb l_dbItem in l_arDbItemList) {
			// If several items share the ID, the last one in the list is kept; the same holds for
			// the skill below.
			if (l_dbItem.IDItem == ThroughSceneVariables.g_nIDItemUpgrading) {
				m_dbItemUpgrading = l_dbItem;
			}
		}
		foreach (SkillDb l_dbSkill in l_arDbSkillList) {
			if (l_dbSkill.IDItem == m_dbItemUpgrading.IDItem) {
				m_dbSkillUpgrading = l_dbSkill;
			}
		}

		DisplayData();
	}
	
	private void DisplayData () {
		Transform l_tfItemUpLevel = transform.Find("ItemUpNum");
		Transform l_tfItemAbility = transform.Find("AbilityItem");
		Transform l_tfButtonAccpetPrice = transform.Find("ButtonAccept").transform.Find("Price");
		Transform l_tfButtonAccept = transform.Find("ButtonAccept");

		Transform l_tfSkillAbility = transform.Find("AbilitySkill");
		Transform l_tfSkillUp = transform.Find("AbilitySkillUpNum");
		Transform l_tfSkillDurationUp = transform.Find("DurationSkillUpNum");

		float l_fTempPriceUpLevel = 1;
		// The price factor is (1+PriceIncrease/100)^UpLevel. GoldUp 100, PriceIncrease 20 and
		// UpLevel 2 give 1.44, so m_nGoldUp is 144.
		for (int l_nCount = 0;l_nCount<m_dbItemUpgrading.UpLevel;l_nCount++) {
			l_fTempPriceUpLevel*=(1+m_dbItemUpgrading.PriceIncrease/100f);
		}
		float l_fTempItemUpLevel = 1;
		for (int l_nCount = 0;l_nCount<m_dbItemUpgrading.UpLevel;l_nCount++) {
			l_fTempItemUpLevel*=(1+m_dbItemUpgrading.UpIncrease/100f);
		}
		float l_fTempSkillUpLevel = 1;
		for (int l_nCount = 0;l_nCount<m_dbSkillUpgrading.UpLevel;l_nCount++) {
			l_fTempSkillUpLevel*=(1+m_dbSkillUpgrading.UpIncrease/100f);
		}
				
		m_nGoldUp = (int)(m_dbItemUpgrading.GoldUp*l_fTempPriceUpLevel);
		if (m_dbItemUpgrading.UpLevel < m_dbItemUpgrading.UpMax) {
			// Below the cap, both factors get one more step, so the bonuses shown are those of the
			// next level, matching the price.
			l_fTempSkillUpLevel*=(1+m_dbSkillUpgrading.UpIncrease/100f);
			l_fTempItemUpLevel*=(1+m_dbItemUpgrading.UpIncrease/100f);
			l_tfButtonAccpetPrice.GetComponent<Text>().text = m_nGoldUp.ToString();
			l_tfButtonAccept.gameObject.SetActive(true);
			// When the player is short of gold, the price shows in red and the button is disabled;
			// otherwise it shows in white and the button is enabled.
			if (m_nCurrentGold<m_nGoldUp) {
				l_tfButtonAccpetPrice.GetComponent<Text>().color = Color.red;
				l_tfButtonAccept.GetComponent<Button>().interactable = false;
			} else {
				l_tfButtonAccpetPrice.GetComponent<Text>().color = Color.white;
				l_tfButtonAccept.GetComponent<Button>().interactable = true;
			}
		} else {
			l_tfButtonAccpetPrice.GetComponent<Text>().text = "Max Upgrade";
			l_tfButtonAccept.gameObject.SetActive(false);
		}
		// Shows the next level number, so a level 0 item displays +1 against UpMax; at the max, the
		// level reached.
		l_tfItemUpLevel.GetComponent<Text>().text = "+"+(m_dbItemUpgrading.UpLevel < m_dbItemUpgrading.UpMax ? m_dbItemUpgrading.UpLevel+1 : m_dbItemUpgrading.UpLevel).ToString()+"/"+m_dbItemUpgrading.UpMax.ToString();

		transform.Find("IconItem").Find("Damage").gameObject.SetActive(false);
		transform.Find("IconItem").Find("Speed").gameObject.SetActive(false);
		transform.Find("IconItem").Find("Armor").gameObject.SetActive(false);
		transform.Find("IconSkill").Find("Damage").gameObject.SetActive(false);
		transform.Find("IconSkill").Find("Speed").gameObject.SetActive(false);
		transform.Find("IconSkill").Find("Armor").gameObject.SetActive(false);
		float l_fTempAbilityItem = 0;
		if (m_dbItemUpgrading.Damage>0) {
			// The bonus over level 0 is base*(factor-1). Damage 10 with UpIncrease 10 and UpLevel
			// 1, below the cap, gives 1.1*1.1 = 1.21 and shows 2.1. When several stats are
			// positive, the last one checked (Speed) sets the value, though every matching icon is
			// shown.
			l_fTempAbilityItem = m_dbItemUpgrading.Damage*(l_fTempItemUpLevel-1);
			transform.Find("IconItem").Find("Damage").gameObject.SetActive(true);
			transform.Find("IconSkill").Find("Damage").gameObject.SetActive(true);
		}
		if (m_dbItemUpgrading.Armor>0) {
			l_fTempAbilityItem = m_dbItemUpgrading.Armor*(l_fTempItemUpLevel-1);
			transform.Find("IconItem").Find("Armor").gameObject.SetActive(true);
			transform.Find("IconSkill").Find("Armor").gameObject.SetActive(true);
		}
		if (m_dbItemUpgrading.Speed>0) {
			l_fTempAbilityItem = m_dbItemUpgrading.Speed*(l_fTempItemUpLevel-1);
			transform.Find("IconItem").Find("Speed").gameObject.SetActive(true);
			transform.Find("IconSkill").Find("Speed").gameObject.SetActive(true);
		}
		// Labels are indexed by IDItem-1, so item IDs start at 1 and follow the array order.
		l_tfItemAbility.GetComponent<Text>().text = (m_arTextAbilitySkillList[(m_dbItemUpgrading.IDItem-1)] + l_fTempAbilityItem.ToString("F1"));
		
		float l_fTempAbilitySkill = 0;
		if (m_dbSkillUpgrading.DamageHit>0) {
			l_fTempAbilitySkill = m_dbSkillUpgrading.DamageHit*(l_fTempSkillUpLevel-1);
		}
		if (m_dbSkillUpgrading.ArmorUp>0) {
			l_fTempAbilitySkill = m_dbSkillUpgrading.ArmorUp*(l_fTempSkillUpLevel-1);
		}
		if (m_dbSkillUpgrading.SpeedUp>0) {
			l_fTempAbilitySkill = m_dbSkillUpgrading.SpeedUp*(l_fTempSkillUpLevel-1);
		}
		l_tfSkillAbility.GetComponent<Text>().text = (m_arTextAbilitySkillList[(m_dbItemUpgrading.IDItem-1)]);
		// The duration bonus uses the skill factor the same way. The ability label gets no number
		// here; the number goes to AbilitySkillUpNum.
		float l_fTempDurationSkill = m_dbSkillUpgrading.Duration*(l_fTempSkillUpLevel-1);
		l_tfSkillUp.GetComponent<Text>().text = "+" + l_fTempAbilitySkill.ToString("F1");
		l_tfSkillDurationUp.GetComponent<Text>().text = "+" + l_fTempDurationSkill.ToString("F1");
	}

	public void UpgradeItem () {
		GameObject l_oDBObject = GameObject.Find("Database");
		ItemDb[] l_arDbItemList = l_oDBObject.GetComponent<ItemDbLoader>().m_oItemDbList.ItemDbList;
		SkillDb[] l_arDbSkillList = l_oDBObject.GetComponent<SkillDbLoader>().m_oSkillDbList.SkillDbList;
		PlayerDb l_dbPlayer = l_oDBObject.GetComponent<PlayerDbLoader>().m_oPlayerDb;
		foreach (ItemDb l_dbItem in l_arDbItemList) {
			if (l_dbItem.IDItem == ThroughSceneVariables.g_nIDItemUpgrading) {
				l_dbItem.UpLevel++;
			}
		}
		foreach (SkillDb l_dbSkill in l_arDbSkillList) {
			if (l_dbSkill.IDItem == m_dbItemUpgrading.IDItem) {
				l_dbSkill.UpLevel++;
			}
		}
		// Charges the m_nGoldUp from the latest DisplayData. The level cap and the gold limit are
		// enforced only through the Accept button being hidden or disabled.
		m_nCurrentGold -= m_nGoldUp;
		l_dbPlayer.Gold-=m_nGoldUp;
		ThroughSceneVariables.g_nGold-=m_nGoldUp;		
		l_oDBObject.GetComponent<PlayerDbLoader>().Save();
		l_oDBObject.GetComponent<ItemDbLoader>().Save();
		l_oDBObject.GetComponent<SkillDbLoader>().Save();
		GetComponent<AudioSource>().Play();
		// Redrawing recomputes the cost for the new level and checks the reduced m_nCurrentGold
		// against it.
		DisplayData();
	}
}
