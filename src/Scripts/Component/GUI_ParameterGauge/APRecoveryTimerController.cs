/*
 * Adds nothing to RecoveryTimerBase; it only gives AP a type.
 */
using UnityEngine;

public class APRecoveryTimerController : RecoveryTimerBase
{
}
