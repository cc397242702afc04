/*
 * Moves the English text of every loaded LocalizedText to and from two JSON files. Export feeds
 * each text through ExporterHelper, which creates a table the first time a text type appears. It
 * writes a schema file listing the tables and their columns, and a data file holding, per table,
 * live, drafts and trash id lists plus one entry object per id. Import reads the data file back
 * and looks each text up by its type name and object name. Relative paths resolve against the
 * process's working directory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GameToolkit.Localization;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GTLocalizationExporter : MonoBehaviour
{
    [Buttons( "Export", "Export","Import","Import")]
    public ButtonsContainer buttons;
    /// <summary>
    /// Only the first folder is used, as the prefix of each exported entry's path field.
    /// </summary>
    public string[] localizationFolders=new string[] { "Assets/Resources/Localization/" };
    public string schemaPath = "Localization/schema.json";
    public string databasePath = "Localization/database.json";
    /// <summary>
    /// Both Import and Export read or write only this locale.
    /// </summary>
    static readonly Language English = new Language("English", "en");


    /// <summary>
    /// Reads database.json back: each live entry's text goes to the loaded texts of its table (type) and key (name),
    /// in English (the text_english column).
    /// </summary>
    public void Import()
    {
        JObject data = JObject.Parse(File.ReadAllText(databasePath));
        foreach (LocalizedText text in GTResources.FindObjectsOfTypeAll<LocalizedText>())
        {
            // A type with no table gives a null table, and the ?. operator then skips the text.
            JObject table = (JObject)data[text.GetType().Name];
            JToken entry = table?[text.name];
            if (entry != null) text.SetLocaleValue(English, (string)entry["text_english"]);
        }
    }

    /// <summary>
    /// Writes schema.json and database.json with every loaded text, one table per text type, keyed by its name
    /// (the texts here are made at run time, so they have no asset subfolder).
    /// </summary>
    public void Export()
    {
        ExporterHelper helper = new ExporterHelper(Application.productName);
        foreach (LocalizedText text in GTResources.FindObjectsOfTypeAll<LocalizedText>())
        {
            // The subfolder is empty, so the entry id equals the object name, which is the key
            // Import later looks up. Example: a text named "title" gets path
            // "Assets/Resources/Localization/title.asset".
            helper.AddText(text.GetType().Name, localizationFolders[0] + text.name + ".asset", "", text.name, text.GetLocaleValue(English));
        }

        // Creates the parent folders first, since File.WriteAllText fails when the directory does
        // not exist.
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(schemaPath)));
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(databasePath)));
        File.WriteAllText(schemaPath, helper.schema.ToString());
        File.WriteAllText(databasePath, helper.data.ToString());
    }

    private class ExporterHelper
    {
        public JObject schema;
        public JObject data;

        /// <summary>
        /// Names of the tables already added, so each table is created once.
        /// </summary>
        HashSet<string> tables = new HashSet<string>();

        public ExporterHelper(string databaseName)
        {
            schema = GenerateBaseSchemaObject(databaseName);
            data = GenerateBaseDataObject();
        }

        public void AddText(string tableName, string assetPath, string assetSubfolder, string localizationKey, string localizationText)
        {
            if (!tables.Contains(tableName))
            {
                CreateTable(tableName);
            }

            JObject target = (JObject)data[tableName];
            JArray live = (JArray)target["live"];
            // Example: subfolder "UI/Menu/" with key "title" gives "UI_Menu_title". If the same id
            // is added twice, the entry is overwritten and the id stays once in live.
            var id = assetSubfolder.Replace("/", "_") + localizationKey;

            var item = GenerateBaseDataEntryObject(id, tableName);
            item["path"] = assetPath;
            item["subfolder"] = assetSubfolder;
            item["key"] = localizationKey;
            item["text_english"] = localizationText;

            if (target[id] == null) live.Add(id);
            target[id] = item;
        }

        void CreateTable(string tableName)
        {
            // Rows of each table are sorted by subfolder, then by key.
            var tableSchema = GenerateBaseTableSchema(tableName, tableName, "subfolder", "key");

            var tableData = GenerateBaseTableDataObject();

            var columns = new JArray();

            // Subfolder and key are read-only columns, while the English text editor shows
            // directly in the listing.
            columns.Add(GenerateTextSingleLineColumnSchema("subfolder", "Subfolder", EditSetting.DisabledCompletely));
            columns.Add(GenerateTextSingleLineColumnSchema("key", "Key", EditSetting.DisabledCompletely));
            columns.Add(GenerateTextSimpleColumnSchema("text_english", "English text", EditSetting.AlwaysShowEditor));

            tableSchema["columns"] = columns;

            tables.Add(tableName);
            ((JArray)schema["tables"]).Add(tableSchema);
            // The table's data starts with empty live, drafts and trash arrays. AddText puts each
            // new id into live.
            data[tableName] = tableData;
        }

        /// <summary>
        /// Metadata for one published entry: draft false, container 1 and modification 0.
        /// </summary>
        static JObject GenerateBaseDataEntryObject(string id, string tableID)
        {
            return new JObject()
            {
                ["__id"] = id,
                ["__meta"] = new JObject()
                {
                    ["tableID"] = tableID,
                    ["draft"] = false,
                    ["container"] = 1,
                    ["modification"] = 0
                }
            };
        }

        static JObject GenerateBaseTableDataObject()
        {
            return new JObject()
            {
                ["live"] = new JArray(),
                ["drafts"] = new JArray(),
                ["trash"] = new JArray(),
            };
        }

        static JObject GenerateBaseSchemaObject(string name)
        {
            JObject schema = new JObject();

            schema["name"] = name;
            schema["tables"] = new JArray();

            return schema;
        }

        static JObject GenerateBaseDataObject()
        {
            return new JObject();
        }

        static JObject GenerateBaseTableSchema(string id, string name, string sortColumn1, string sortColumn2)
        {
            return new JObject()
            {
                ["id"] = id,
                ["icon"] = "zmdi zmdi-file-text",
                ["name"] = name,
                ["hidden"] = false,
                ["viewPageDisabled"] = true,
                ["editPageDisabled"] = true,
                ["newPageDisabled"] = true,
                ["displayColumns"] = new JArray("key"),
                ["sortColumn1"] = sortColumn1,
                ["sortColumn2"] = sortColumn2,
            };
        }

        /// <summary>
        /// Multi-line text column, shown with 3 lines. The empty maximumLength string sets no upper
        /// bound.
        /// </summary>
        static JObject GenerateTextSimpleColumnSchema(string id, string name, EditSetting editSetting)
        {
            var obj = GenerateBaseColumnSchema("TextSimpleColumn", id, name, editSetting);

            obj["minimumLength"] = "0";
            obj["maximumLength"] = "";
            obj["lines"] = 3;
            obj["maxListingCharacterCount"] = 255;

            return obj;
        }

        static JObject GenerateTextSingleLineColumnSchema(string id, string name, EditSetting editSetting)
        {
            var obj = GenerateBaseColumnSchema("TextSingleLineColumn", id, name, editSetting);

            obj["minimumLength"] = "0";
            obj["maximumLength"] = "255";
            obj["prefix"] = "";
            obj["suffix"] = "";
            obj["regex"] = ".*";
            obj["maxListingCharacterCount"] = 255;

            return obj;
        }

        enum EditSetting
        {
            DisabledCompletely, DuringRowEditingOnly, AlwaysShowEditor
        }


        static JObject GenerateBaseColumnSchema(string type, string id, string name, EditSetting editSetting)
        {
            JObject mainColumn = new JObject()
            {
                ["id"] = id,
                ["type"] = type,
                ["name"] = name
            };

            var editing = new JObject();
            editing["tooltip"] = "";
            editing["uniqueValue"] = false;
            editing["required"] = false;
            // DisabledCompletely turns off editing, and AlwaysShowEditor turns on the list editor.
            // DuringRowEditingOnly leaves both flags false.
            editing["disabled"] = editSetting == EditSetting.DisabledCompletely;
            mainColumn["editing"] = editing;

            var listing = new JObject();
            listing["show"] = true;
            listing["width"] = "150px";
            listing["groupable"] = false;
            listing["nowrap"] = false;
            listing["listEditor"] = editSetting == EditSetting.AlwaysShowEditor;
            mainColumn["listing"] = listing;

            var viewing = new JObject();
            viewing["size"] = "normal";
            viewing["header"] = "";
            mainColumn["viewing"] = viewing;

            return mainColumn;
        }

    }
}
