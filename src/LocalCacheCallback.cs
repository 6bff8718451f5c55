/*
 * Generic callbacks for one cached item or for a List of them.
 */
using System.Collections.Generic;

public delegate void LocalCacheOneCallback<T>(T m);
public delegate void LocalCacheListCallback<T>(List<T> m);
