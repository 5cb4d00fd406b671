/*
 * Declares ListRoomHandleEvent, a MonoBehaviour with no members.
 */
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using Sfs2X.Entities.Data;

public class ListRoomHandleEvent : MonoBehaviour {
}
