using System;

namespace Assets.GameIntegration.Core
{
    /// <summary>
    /// One sheet column of a Table: its header name and the CLR type of its cells.
    /// </summary>
    [Serializable]
    public class Column
    {
        public string Name;
        public Type RealType;
    }
}
