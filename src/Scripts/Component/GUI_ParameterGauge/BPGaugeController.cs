/*
 * Adds nothing to GaugeControllerBase; it only gives BP a type.
 */
using UnityEngine;

public class BPGaugeController : GaugeControllerBase
{
}
