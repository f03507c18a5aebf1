/*
 * Holds an Inspector-assigned array of item GameObjects and has no behaviour of its own.
 */
using UnityEngine;

public class ItemPoolController : MonoBehaviour {
    public GameObject[] g_goItemPool;
}
