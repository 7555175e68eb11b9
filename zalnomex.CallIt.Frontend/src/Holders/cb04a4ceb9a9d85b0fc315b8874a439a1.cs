/*
 * Declares two internal enums: Level, seven steps valued 0 to 6, and Options, a uint bit-flag set
 * whose members can be OR-ed together, with a few multi-bit masks predefined.
 */
using System;

namespace Holders
{
	internal enum Level
	{
		Level0,
		Level1,
		Level2,
		Level3,
		Level4,
		Level5,
		Level6,
	}
	[System.Flags]
	internal enum Options : uint
	{
		None = 0u,
		Option1 = 1u,
		Option2 = 2u,
		Option4 = 4u,
		/// <summary>
		/// Not a single bit: 6 is Option2 | Option4, so HasFlag(Option6) is true only when both
		/// bits are set.
		/// </summary>
		Option6 = 6u,
		Option8 = 8u,
		Option16 = 16u,
		Option32 = 32u,
		Option64 = 64u,
		Option128 = 128u,
		Option256 = 256u,
		Option512 = 512u,
		Option1024 = 1024u,
		Option2048 = 2048u,
		Option4096 = 4096u,
		Option8192 = 8192u,
		Option16384 = 16384u,
		Option32768 = 32768u,
		Option65536 = 65536u,
		Option131072 = 131072u,
		Option262144 = 262144u,
		Option524288 = 524288u,
		Option1048576 = 1048576u,
		Option2097152 = 2097152u,
		Option4194304 = 4194304u,
		Option8388608 = 8388608u,
		Option16777216 = 16777216u,
		Option33554432 = 33554432u,
		Option67108864 = 67108864u,
		Option134217728 = 134217728u,
		Option268435456 = 268435456u,
		Option536870912 = 536870912u,
		Option1073741824 = 1073741824u,
		Option2147483648 = 2147483648u,
		/// <summary>
		/// Multi-bit masks; a value contains one only when (value &amp; mask) == mask.
		/// </summary>
		Combo36352 = 36352u,
		Combo298496 = 298496u,
		Combo302182720 = 302182720u,
		Combo641728512 = 641728512u,
		Combo33685760 = 33685760u,
	}
}
