/*
 * Method attribute that stores a path and a name given at construction and exposes both read-only,
 * with no other behavior.
 */
namespace JallaRel.Common.AutoTest
{
    using System;

    [AttributeUsage(AttributeTargets.Method)]
    public class TestAttribute : Attribute
    {
        private string path;
        private string name;

        /// <summary>
        /// Both values are stored as passed, null included.
        /// </summary>
        public TestAttribute(string path, string name)
        {
            this.path = path;
            this.name = name;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }

        public string Path
        {
            get
            {
                return this.path;
            }
        }
    }
}
