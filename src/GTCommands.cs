using UnityEngine;

/// <summary>
/// Executes the commands whose key is pressed. When no one takes the escape command and the general settings say
/// so, escape quits the game.
/// </summary>
public class GTCommands : GTSingletonBehaviour<GTCommands>
{
    [Header("Commands")]
    public GTCommandDefinition escapeCommand;

    private GTCommandDefinition[] commands;

    protected override void OnSingletonInitialize()
    {
        if (escapeCommand == null)
        {
            escapeCommand = ScriptableObject.CreateInstance<GTCommandDefinition>();
            escapeCommand.name = "Escape";
            escapeCommand.key = KeyCode.Escape;
        }

        commands = GTResources.FindObjectsOfTypeAll<GTCommandDefinition>();
    }

    public GTCommandDefinition GetEscapeCommand()
    {
        return escapeCommand;
    }

    private void Update()
    {
        for (int i = 0; i < commands.Length; i++)
        {
            if (commands[i].key == KeyCode.None || !Input.GetKeyDown(commands[i].key)) continue;

            bool handled = commands[i].Execute();
            if (!handled && commands[i] == escapeCommand && GTGeneralSettings.HasInstance && GTGeneralSettings.I.quitOnLastEscape)
            {
                GTSystem.Quit();
            }
        }
    }
}
