/*
 * Empty MonoBehaviour that defines no fields or methods.
 */
using UnityEngine;

using WebClient;

public class QuestRespons : MonoBehaviour {
}
