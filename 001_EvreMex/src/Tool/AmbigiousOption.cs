/*
 * Bit flags: each member is a distinct power of two, combinable; None is zero.
 */
using System;

namespace EvreMex.Tool
{
	[Flags]
	public enum AmbigiousOption
	{
		None = 0,
		DblConsonant = 1,
		Chinese = 2,
		Symbol = 4,
		KanaSymbol = 8,
		KanSuzi = 16,
		HuVu = 32,
		SaTa = 64,
		DouDan = 128,
		IEAYa = 256
	}
}
