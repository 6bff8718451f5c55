/*
 * Attribute that labels a member with a debug command name, plus an optional description and
 * aliases.
 */
using System;

public class DebugCommandAttribute : Attribute
{
    public DebugCommandAttribute(string command) { this.command = command; }
    public string command { get; set; }
    public string description { get; set; }
    public string[] aliases { get; set; }
}
