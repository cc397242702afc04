/*
 * Writes an error line and returns false when the ScenarioCollection is null; otherwise it returns
 * true.
 */
using System.IO;

public class ValidationUtils {
    public static bool ValidateScenarioCollection(ScenarioCollection scenarioCollection, StreamWriter writer) {
        var isValid = true;

        if (scenarioCollection == null) {
            writer.WriteLine("ERROR: file contents did not have a valid structure");
            isValid = false;
        }
        
        return isValid;
    }
}
