using System.Collections.Generic;
using System.Dynamic;

namespace OblaVik.Helpers
{
    /// <summary>
    /// A dynamic object whose members are the entries of Members, e.g. the texts of a language
    /// file. A member that was never set reads as null.
    /// </summary>
    public class DynamiExpando : DynamicObject
    {
        public Dictionary<string, object> Members = new Dictionary<string, object>();

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            Members.TryGetValue(binder.Name, out result);
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            Members[binder.Name] = value;
            return true;
        }
    }
}
