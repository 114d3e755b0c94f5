/*
 * Class-only attribute carrying a name, which is empty when the parameterless constructor is used.
 */
using System;

namespace com.evnetec.minigames.util
{
    [AttributeUsage(AttributeTargets.Class)]
    public class PrefabAttribute : Attribute
    {
        public PrefabAttribute()
        {
            Name = string.Empty;
        }

        public PrefabAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
