namespace Spoids
{
    /// <summary>
    /// tells how two compared values are related (= or more or less than)
    /// </summary>
    public enum Condition
    {
        /// <summary>
        /// -1 sits outside the real comparison values 0 to 4, so it can mark that no comparison has
        /// been made.
        /// </summary>
        NONE = -1, //just in case the comparison object hasn't been comparing anything, so this is like a null value
        EQUAL = 0, // =
        LTEQ = 1, // <=
        GTEQ = 2, // >=
        GT = 3, // >
        LT = 4 // <
    }
}
