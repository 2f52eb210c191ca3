/*
 * Three integer constants, valued 0 to 2, naming completion list sources.
 */
namespace JallaRel.DbTools.IntelliSense
{
    public class CompletionListSource
    {
        public const int Completion = 2;
        public const int Repository = 0;
        public const int Statement = 1;
    }
}
