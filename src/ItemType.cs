/*
 * Kinds of item; after the first block the values jump to 101.
 */
using UnityEngine;

public enum ItemType
{
    PowerSmall = 0,
    PowerMiddle,
    PowerSpecial,
    FragGrenade,
    StormGrenade,
    HpSmall,
	HpMiddle,
	HpLarge,
	Shield,
    Doping,
	NuclearCocacola,
	Pacemaker,
	Defibrilator,
	Gold = 101,
	Exp = 102,
	Hp = 103,
    BombSmall = 104
}
