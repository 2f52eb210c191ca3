/*
 * Field attribute that holds a single name, set once by the constructor and exposed through a
 * read-only property.
 */
namespace JallaRel.Common.AutoTest
{
    using System;

    [AttributeUsage(AttributeTargets.Field)]
    public class TestOptionAttribute : Attribute
    {
        private string name;

        public TestOptionAttribute(string name)
        {
            this.name = name;
        }

        public string Name
        {
            get
            {
                return this.name;
            }
        }
    }
}
