/*
 * Spreadsheet update modes and term types; eTermType counts from Text as 0 to Object as 10.
 */
using System;

namespace I2.Loc
{
	public enum eSpreadsheetUpdateMode
	{
		None,
		Replace,
		Merge,
		AddNewTerms
	}

	public enum eTermType { Text = 0, Font, Texture, AudioClip, GameObject, Sprite, Material, UIAtlas, UIFont, TextMeshPFont, Object }
}
