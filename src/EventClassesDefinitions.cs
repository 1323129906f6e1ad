/*
 * Declares the delegate types used as event and callback signatures. Each name lists its parameter
 * types in order: Obj for object, Str for string, Int for int and Bln for bool. Null means no
 * parameters, and the Eh prefix marks a void return.
 */
using brivatia.online.sync.common.logs;

namespace brivatia.online.sync.common {
    // delegate definitions for events holder

    public delegate void  EhNull();

    /// <summary>
    /// In the FP types the first token after FP is the return type and the rest are parameters, so
    /// FPBlnStrStr returns bool from two strings.
    /// </summary>
    public delegate bool FPBlnStrStr(string val1, string val2);
    public delegate object FPObjStr(string val);

    public delegate void EhObj(object val);
    public delegate void EhObjObj(object val1, object val2);
    public delegate void EhObjStr(object val1, string val2);
    public delegate void EhObjStrObj(object val1, string val2, object val3);
    
    public delegate void EhStr(string val);
    public delegate void EhStrBln(string val1, bool val2);
    public delegate void EhStrInt(string val1, int val2);
    public delegate void EhStrObj(string val1, object val2);
    public delegate void EhStrObjObj(string val1, object val2, object val3);
    public delegate void EhStrStr(string val1, string val2);

}
