// Stand-in for the SmartConsole plug-in (an in-game console, not rebuilt here): commands registered by name, run from
// typed lines.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SmartConsole
{
    private class Command
    {
        public string helpText;
        public Action<string> callback;
    }

    // Names are matched case-insensitively; registering a name again replaces its command.
    private static readonly Dictionary<string, Command> commands = new Dictionary<string, Command>(StringComparer.OrdinalIgnoreCase);

    static SmartConsole()
    {
        RegisterCommand("help", "lists the commands", ListCommands);
    }

    public static void RegisterCommand(string name, Action<string> callback)
    {
        RegisterCommand(name, "", callback);
    }

    public static void RegisterCommand(string name, string helpText, Action<string> callback)
    {
        commands[name] = new Command { helpText = helpText, callback = callback };
    }

    /// <summary>
    /// Runs the command named by the first word of the line, with the whole line as its argument (commands Split()
    /// it themselves). Like Unity does for a callback, an exception from the command is logged, not thrown.
    /// </summary>
    public static void ExecuteLine(string line)
    {
        if (line == null) return;
        line = line.Trim();
        if (line.Length == 0) return;

        string name = line.Split()[0];
        Command command;
        if (!commands.TryGetValue(name, out command))
        {
            Debug.Log("Unknown command: " + name);
            return;
        }

        try
        {
            command.callback(line);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private static void ListCommands(string line)
    {
        var names = new List<string>(commands.Keys);
        names.Sort(StringComparer.OrdinalIgnoreCase);
        foreach (var name in names)
        {
            Debug.Log(name + ": " + commands[name].helpText);
        }
    }
}
