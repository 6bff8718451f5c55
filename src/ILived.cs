/*
 * Read-only HP and MaxHP, each with an EventHandler event for changes.
 */
using System;

public interface ILived
{
    event EventHandler MaxHPChanged;
    event EventHandler HPChanged;

    int MaxHP { get;}
    int HP { get; }
}
