/*
 * Adds nothing to RecoveryTimerBase; it only gives BP a type.
 */
using UnityEngine;

public class BPRecoveryTimerController : RecoveryTimerBase
{
}
