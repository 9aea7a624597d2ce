// Stand-in for the real DROPS web API server: the data store (named collections of JSON rows, seeded from seed.json, kept in a state file).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DropsApi
{
    /// <summary>
    /// Named collections of JSON rows (one JArray of JObject each), every row keyed by the id field of
    /// its collection. The first start loads seed.json and writes the seed's pictures into the files
    /// folder; after that the state file in the data folder is the store, rewritten after every change.
    /// Callers lock <see cref="Lock"/> around each request.
    /// </summary>
    public class Store
    {
        /// <summary>Collection name and the id field of its rows (the names of the client's models).</summary>
        public static readonly Dictionary<string, string> IdFields = new Dictionary<string, string>
        {
            { "users", "Id" },
            { "clients", "ClientID" },
            { "rigs", "RigID" },
            { "jobs", "JobNo" },
            { "inspectors", "InspectorId" },
            { "jobInspectors", "JobInspectorId" },
            { "criticality", "CriticalityId" },
            { "conditions", "ConditionId" },
            { "caStatuses", "Id" },
            { "itemTypes", "ItemTypeID" },
            { "standardTypes", "StandardID" },
            { "standards", "StandardID" },
            { "prompts", "inspectionpromptID" },
            { "primarySecurings", "Id" },
            { "secondarySecurings", "Id" },
            { "safetySecurings", "SSId" },
            { "zones", "ZoneID" },
            { "areas", "AreaId" },
            { "levels", "LevelId" },
            { "items", "ItemId" },
            { "itemPictures", "PictureId" },
            { "results", "ins_res_ID" },
            { "correctiveActions", "carID" },
            { "caPictures", "car_pic_ID" },
            { "refCodes", "RefCodeId" },
            { "organizationSettings", "OrganizationId" },
        };

        private readonly JObject _data;
        private readonly string _statePath;

        public object Lock { get; } = new object();
        public string FilesDir { get; }

        public Store(string seedPath, string dataDir)
        {
            Directory.CreateDirectory(dataDir);
            FilesDir = Path.Combine(dataDir, "files");
            Directory.CreateDirectory(FilesDir);
            _statePath = Path.Combine(dataDir, "state.json");

            JObject seed = File.Exists(seedPath) ? ReadJson(File.ReadAllText(seedPath)) : null;
            if (seed == null && !File.Exists(_statePath))
                throw new FileNotFoundException("Seed file not found (and no state file yet)", seedPath);

            // Pictures of the seed rows, written once, so a deleted state file brings them back too.
            if (seed?["files"] is JObject files)
            {
                foreach (var file in files.Properties())
                {
                    string path = Path.Combine(FilesDir, file.Name);
                    if (!File.Exists(path))
                        File.WriteAllBytes(path, Convert.FromBase64String((string)file.Value));
                }
            }

            bool seeding = !File.Exists(_statePath);
            _data = seeding ? seed : ReadJson(File.ReadAllText(_statePath));
            _data.Remove("files");
            _data["_comment"] = "State of the stand-in for the real DROPS web API server, started from seed.json and rewritten after every save or delete.";
            foreach (string collection in IdFields.Keys)
                LastId(collection);
            Save();
            Console.WriteLine(seeding ? "Seeded from " + seedPath + " into " + _statePath : "State loaded from " + _statePath);
        }

        /// <summary>Parses JSON keeping dates as the strings they were sent as.</summary>
        public static JObject ReadJson(string text)
        {
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                return JObject.Load(reader);
        }

        public JArray Rows(string collection)
        {
            if (!(_data[collection] is JArray rows))
            {
                rows = new JArray();
                _data[collection] = rows;
            }
            return rows;
        }

        public IEnumerable<JObject> All(string collection)
        {
            string idField = IdFields[collection];
            return Rows(collection).OfType<JObject>().OrderBy(r => Int(Get(r, idField)) ?? 0);
        }

        public JObject Find(string collection, int? id)
        {
            if (id == null) return null;
            string idField = IdFields[collection];
            return Rows(collection).OfType<JObject>().FirstOrDefault(r => Int(Get(r, idField)) == id);
        }

        /// <summary>A new id, never handed out before: "_lastIds" keeps the last id of each collection across deletes and restarts.</summary>
        public int NextId(string collection)
        {
            int id = LastId(collection) + 1;
            ((JObject)_data["_lastIds"])[collection] = id;
            return id;
        }

        private int LastId(string collection)
        {
            if (!(_data["_lastIds"] is JObject lastIds))
            {
                lastIds = new JObject();
                _data["_lastIds"] = lastIds;
            }
            string idField = IdFields[collection];
            int highest = Rows(collection).OfType<JObject>().Select(r => Int(Get(r, idField)) ?? 0).DefaultIfEmpty(0).Max();
            int last = Math.Max(highest, Int(lastIds[collection]) ?? 0);
            lastIds[collection] = last;
            return last;
        }

        public void Remove(string collection, JObject row)
        {
            Rows(collection).Remove(row);
        }

        /// <summary>Writes the whole store to the state file (through a temporary file).</summary>
        public void Save()
        {
            string temp = _statePath + ".tmp";
            File.WriteAllText(temp, _data.ToString(Formatting.Indented), new UTF8Encoding(false));
            if (File.Exists(_statePath)) File.Delete(_statePath);
            File.Move(temp, _statePath);
        }

        /// <summary>Property value by name, ignoring case (null when absent).</summary>
        public static JToken Get(JObject row, string name)
        {
            return row?.GetValue(name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Sets a property, reusing the spelling of an existing one that differs only in case.</summary>
        public static void Set(JObject row, string name, JToken value)
        {
            var existing = row.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (existing != null)
                existing.Value = value;
            else
                row[name] = value;
        }

        /// <summary>An int from a number or a numeric string; null for anything else.</summary>
        public static int? Int(JToken token)
        {
            if (token == null) return null;
            switch (token.Type)
            {
                case JTokenType.Integer:
                    return (int)(long)token;
                case JTokenType.Float:
                    return (int)(double)token;
                case JTokenType.String:
                    return int.TryParse((string)token, out int value) ? value : (int?)null;
                default:
                    return null;
            }
        }
    }
}
