namespace Wintellect.PowerCollections {
    /// <summary>
    /// A delegate type that represents a method that takes two objects of the
    /// same (or compatible) types and performs a test that returns true or false.
    /// It used for searching and sorting.
    /// </summary>
    public delegate bool BinaryPredicate<T>(T item1, T item2);
}
