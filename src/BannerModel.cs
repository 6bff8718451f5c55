/*
 * Marks an empty class as serializable; it declares no fields.
 */
using System;

[Serializable]
public class BannerModel
{
}
