/*
 * Lets a value report an ID of a type that implements IComparable.
 */
using System;

public interface IDMapValue<T_ID> where T_ID : IComparable
{
    T_ID GetID();
}
