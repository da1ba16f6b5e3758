/*
 * Adds nothing to GaugeControllerBase; it only gives EXP a type.
 */
using UnityEngine;

public class EXPGaugeController : GaugeControllerBase
{
}
