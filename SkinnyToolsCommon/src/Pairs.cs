using System;
using System.Collections;
using System.Linq;

namespace Skinny.ToolsCommon
{
    /// <summary>
    /// ArrayList of DictionaryEntry built from alternating name and value arguments, so the count
    /// must be even. A non-string name becomes a null key.
    /// </summary>
    public class Pairs : ArrayList
    {
        // for some bizarre reason C# doesn't allow 'object[] objects, params object[] singles'
        public Pairs(params object[] objects)
        {
            for (int i = 0; i < objects.Count(); i += 2)
            {
                Add(objects[i] as string, objects[i + 1]);
            }
        }

        public void Add(string name, object data)
        {
            DictionaryEntry e = new DictionaryEntry(name, data);
            Add(e);
        }

    }
}
