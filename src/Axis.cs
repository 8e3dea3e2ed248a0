namespace Spoids
{
    /// <summary>
    /// useful when you need to use a loop or something for the x or y axes
    /// 
    /// NOTE: THIS HAS TO START AT 0 IF YOU WANT TO USE IT AS AN INDEXER IN ARRAYS
    /// </summary>
    enum Axis : int
    {
        /// <summary>
        /// Must stay 0 and 1 so the values can be used as array indices.
        /// </summary>
        X_AXIS = 0,
        Y_AXIS = 1
    }
}
