/*
 * Adds nothing to GaugeControllerBase; it only gives AP a type.
 */
using UnityEngine;

public class APGaugeController : GaugeControllerBase
{
}
