/*
 * Restore takes a list of RestorationStruct; Dump returns a non-generic IDictionary.
 */
using System.Collections;
using System.Collections.Generic;

public interface IRestorable
{
    void Restore ( List<RestorationStruct> dict );
    IDictionary Dump ();
}
