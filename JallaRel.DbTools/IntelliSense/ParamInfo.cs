namespace JallaRel.DbTools.IntelliSense
{
    using System.Drawing;

    /// <summary>
    /// Construction of the parameter information of one open call.
    /// </summary>
    public partial class ParamInfo
    {
        public ParamInfo()
        {
        }

        /// <summary>
        /// A call of method whose '(' is at start; display is where the method name starts.
        /// </summary>
        public ParamInfo(string method, int paramIndex, int brackets, Point start, Point display)
        {
            Method = method;
            ParamIndex = paramIndex;
            Brackets = brackets;
            Start = start;
            Display = display;
        }
    }
}
