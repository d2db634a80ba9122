/// <summary>
/// Values 1 and 2 combine bitwise to 3, the HasSymbolAndMatch value.
/// </summary>
internal enum MatchState {
    HasSymbol = 1,
    HasMatch = 2,
    HasSymbolAndMatch = 3,
}
