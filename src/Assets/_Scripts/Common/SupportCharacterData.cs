/*
 * Holds a support character id and a boolean is_support flag.
 */
using UnityEngine;
using TeamEdit;

public class SupportCharacterData
{
	public int support_chara_id_;
	public bool is_support;
}
