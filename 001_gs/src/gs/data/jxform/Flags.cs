/*
 * Powers of two, so flags combine: XformFP with OutputFP gives 5.
 */
using System;

namespace gs.data.jxform {

	[Flags]
	public enum Flags {
		XformFP = 1,
		BaseFP = 2,
		OutputFP = 4,
		IsReplacement = 8,
		HasOldValues = 16
	}
}
