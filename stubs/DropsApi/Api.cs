// Stand-in for the real DROPS web API server: the API endpoints (shared/API.md), answered from the store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNet.SignalR;
using Microsoft.Owin;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DropsApi
{
    /// <summary>
    /// Serves every API path of the DROPS client from the <see cref="Store"/>: login, the GET lists,
    /// the paged bulk fetch, the SAVE_* and DELETE_* posts, the picture files under /files/ and the
    /// notification post that feeds the hub. Paths are matched without regard to case. Every reply
    /// is computed from the store; saves and deletes are written to the state file at once.
    /// </summary>
    public class Api
    {
        private const string BulkPath = "api/InspectionItems/GetItemsInBulkForDesktop";
        private const string NotifyPath = "api/Notifications/Send";
        private const string LoginPath = "api/Account/ValidateLogin";

        /// <summary>GET lists: path → (collection, list key of the *ListResponse).</summary>
        private static readonly Dictionary<string, (string Collection, string ListKey)> Lists =
            new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            { "api/Criticality/GetCriticalityList", ("criticality", "CriticalityList") },
            { "api/InspectionConditions/GetInspectionConditions", ("conditions", "InspecConditionsList") },
            { "api/Clients/GetClients", ("clients", "Clients") },
            { "api/Rigs/GetRigs", ("rigs", "Rigs") },
            { "api/Jobs/GetActiveJobs", ("jobs", "Jobs") },
            { "api/Jobs/GetJobInspectors", ("jobInspectors", "JobInspList") },
            { "api/Inspectors/GetInspectors", ("inspectors", "inspectorList") },
            { "api/StandardTypes/GetStandardTypes", ("standardTypes", "StandardTypes") },
            { "api/ItemTypes/GetItemTypes", ("itemTypes", "ItemTypes") },
            { "api/InspectionPrompts/GetInspectionPrompts", ("prompts", "InspectionPrompt") },
            { "api/Standards/GetStandards", ("standards", "Standards") },
            { "api/CorrectiveActions/GetCorrectiveActionStatus", ("caStatuses", "CorrectiveActionStatuses") },
            { "api/Securings/GetPrimarySecurings", ("primarySecurings", "primarySecuringlist") },
            { "api/Securings/GetSecondarySecurings", ("secondarySecurings", "secondarySecuringlist") },
            { "api/Securings/GetSafetySecurings", ("safetySecurings", "SafetySecuringlist") },
            { "api/InspectionZones/GetInspectionZones", ("zones", "InspectionZones") },
            { "api/InspectionAreas/GetInspectionAreas", ("areas", "InspectionAreas") },
            { "api/InspectionLevels/GetInspectionLevels", ("levels", "InspectionLevels") },
            { "api/OrganizationSettings/GetOrganizationSettings", ("organizationSettings", "OrganizationSettings") },
            { "api/ReferenceCodes/GetReferenceCodes", ("refCodes", "RefCodeList") },
        };

        /// <summary>SAVE_* posts: path → (collection, wrapper key of the body).</summary>
        private static readonly Dictionary<string, (string Collection, string Wrapper)> Saves =
            new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            { "api/InspectionZones/SaveInspectionZones", ("zones", "InspectionZoneList") },
            { "api/InspectionAreas/SaveInspectionAreas", ("areas", "InspectionAreas") },
            { "api/InspectionLevels/SaveInspectionLevels", ("levels", "InspectionLevelList") },
            { "api/Securings/SavePrimarySecurings", ("primarySecurings", "primarySecuringlist") },
            { "api/Securings/SaveSecondarySecurings", ("secondarySecurings", "secondarySecuringlist") },
            { "api/Securings/SaveSafetySecurings", ("safetySecurings", "SafetySecuringlist") },
            { "api/ItemTypes/SaveItemTypes", ("itemTypes", "ItemTypes") },
            { "api/InspectionPrompts/SaveInspectionPrompts", ("prompts", "ItemInspectionPromptList") },
            { "api/StandardTypes/SaveStandardTypes", ("standardTypes", "StandardTypeList") },
            { "api/Standards/SaveStandards", ("standards", "SearchStandardList") },
            { "api/ReferenceCodes/SaveReferenceCodes", ("refCodes", "RefCodeList") },
            { "api/InspectionItems/SaveInspectionItems", ("items", "InspectionItemsList") },
            { "api/InspectionItems/SaveInspectionItemPictures", ("itemPictures", "Inspection_Item_PicturesList") },
            { "api/InspectionResults/SaveInspectionResults", ("results", "inspectionResultList") },
            { "api/CorrectiveActions/SaveCorrectiveActions", ("correctiveActions", "CorrectiveActionsList") },
            { "api/CorrectiveActions/SaveCorrectiveActionPictures", ("caPictures", "CorrectiveActionPictures") },
        };

        /// <summary>DELETE_* posts: path → (collection, wrapper key). "Ids" holds ids, any other key whole elements.</summary>
        private static readonly Dictionary<string, (string Collection, string Wrapper)> Deletes =
            new Dictionary<string, (string, string)>(StringComparer.OrdinalIgnoreCase)
        {
            { "api/InspectionZones/DeleteInspectionZones", ("zones", "Ids") },
            { "api/InspectionAreas/DeleteInspectionAreas", ("areas", "Ids") },
            { "api/InspectionLevels/DeleteInspectionLevels", ("levels", "Ids") },
            { "api/InspectionPrompts/DeleteInspectionPrompts", ("prompts", "Ids") },
            { "api/InspectionItems/DeleteInspectionItems", ("items", "Ids") },
            { "api/InspectionItems/DeleteInspectionItemPictures", ("itemPictures", "Inspection_Item_PicturesList") },
            { "api/InspectionResults/DeleteInspectionResults", ("results", "Ids") },
            { "api/CorrectiveActions/DeleteCorrectiveActions", ("correctiveActions", "Ids") },
            { "api/CorrectiveActions/DeleteCorrectiveActionPictures", ("caPictures", "CorrectiveActionPictures") },
        };

        /// <summary>Name fields the client trims after a fetch: a save without one is refused.</summary>
        private static readonly Dictionary<string, string> Required = new Dictionary<string, string>
        {
            { "zones", "ZoneName" },
            { "areas", "AreaName" },
            { "levels", "LevelName" },
            { "itemTypes", "Name" },
            { "prompts", "Prompt" },
            { "standards", "Name" },
            { "standardTypes", "StandardName" },
            { "primarySecurings", "Name" },
            { "secondarySecurings", "Name" },
        };

        /// <summary>Server ids a saved row must point at: (field, parent collection, must be given).</summary>
        private static readonly Dictionary<string, (string Field, string Parent, bool Needed)[]> Parents =
            new Dictionary<string, (string, string, bool)[]>
        {
            { "zones", new[] { ("RigID", "rigs", true) } },
            { "areas", new[] { ("ZoneID", "zones", true) } },
            { "levels", new[] { ("AreaID", "areas", true) } },
            { "prompts", new[] { ("ItemTypeID", "itemTypes", false) } },
            { "standards", new[] { ("ItemtypeID", "itemTypes", false), ("Standardtypeid", "standardTypes", false) } },
            { "items", new[] { ("LevelId", "levels", true), ("ItemTypeID", "itemTypes", true), ("StandardId", "standards", false) } },
            { "itemPictures", new[] { ("ItemId", "items", true) } },
            { "results", new[] { ("ItemID", "items", true), ("InspectionpromptID", "prompts", true) } },
            { "correctiveActions", new[] { ("ItemID", "items", true), ("InspectionResultId", "results", false) } },
            { "caPictures", new[] { ("carID", "correctiveActions", true) } },
        };

        /// <summary>Rows deleted together with their parent: parent → (child collection, field holding the parent id).</summary>
        private static readonly Dictionary<string, (string Child, string Field)[]> Cascades =
            new Dictionary<string, (string, string)[]>
        {
            { "items", new[] { ("itemPictures", "ItemId"), ("results", "ItemID"), ("correctiveActions", "ItemID") } },
            { "correctiveActions", new[] { ("caPictures", "carID") } },
        };

        /// <summary>Picture collections: the field holding the file name and the prefix of stored files.</summary>
        private static readonly Dictionary<string, (string NameField, string Prefix)> Pictures =
            new Dictionary<string, (string, string)>
        {
            { "itemPictures", ("Picture", "item_") },
            { "caPictures", ("PictureName", "ca_") },
        };

        /// <summary>Client-side fields that are never stored (local keys, blobs, sync flags).</summary>
        private static readonly HashSet<string> LocalOnly = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "IsSynced", "IsUpdated", "LocalImagePath", "ImageBase64", "itemImageBinary", "carImageBinary",
            "Inspection_Item_Pictures", "InspectionPromptList", "correctiveActionpiclist", "InspectionResults",
        };

        private readonly Store _store;
        private readonly int _port;

        public Api(Store store, int port)
        {
            _store = store;
            _port = port;
        }

        /// <summary>The Owin handler for every request that SignalR did not take.</summary>
        public async Task Handle(IOwinContext context)
        {
            string method = context.Request.Method.ToUpperInvariant();
            string path = string.Join("/", (context.Request.Path.Value ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries));
            string host = context.Request.Headers["Host"];
            if (string.IsNullOrEmpty(host)) host = "127.0.0.1:" + _port;
            var query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var pair in context.Request.Query)
                query[pair.Key] = pair.Value.FirstOrDefault();

            int status;
            JToken reply;
            try
            {
                if (method == "GET" && path.StartsWith("files/", StringComparison.OrdinalIgnoreCase))
                {
                    await ServeFile(context, path.Substring("files/".Length));
                    return;
                }
                string body = null;
                if (method == "POST")
                {
                    using (var reader = new StreamReader(context.Request.Body, Encoding.UTF8))
                        body = await reader.ReadToEndAsync();
                }
                lock (_store.Lock)
                {
                    (status, reply) = Route(method, path, query, body, host);
                }
            }
            catch (JsonException ex)
            {
                status = 400;
                reply = new JObject { ["Errors"] = new JArray("Body is not valid JSON: " + ex.Message) };
            }
            catch (Exception ex)
            {
                status = 500;
                reply = new JObject { ["Errors"] = new JArray(ex.Message) };
            }
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {method} {context.Request.Uri.PathAndQuery} -> {status}");
            await Send(context, status, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply.ToString(Formatting.None)));
        }

        private (int, JToken) Route(string method, string path, Dictionary<string, string> query, string body, string host)
        {
            if (Lists.TryGetValue(path, out var list))
                return method == "GET" ? (200, GetList(list.Collection, list.ListKey, query, host)) : NotAllowed();
            if (Saves.TryGetValue(path, out var save))
                return method == "POST" ? (200, SaveAll(save.Collection, save.Wrapper, body, host)) : NotAllowed();
            if (Deletes.TryGetValue(path, out var delete))
                return method == "POST" ? (200, DeleteAll(delete.Collection, delete.Wrapper, body)) : NotAllowed();
            if (string.Equals(path, BulkPath, StringComparison.OrdinalIgnoreCase))
                return method == "GET" ? (200, GetBulk(query, host)) : NotAllowed();
            if (string.Equals(path, LoginPath, StringComparison.OrdinalIgnoreCase))
                return method == "POST" ? (200, Login(body, host)) : NotAllowed();
            if (string.Equals(path, NotifyPath, StringComparison.OrdinalIgnoreCase))
                return method == "POST" ? (200, Notify(body)) : NotAllowed();
            return (404, new JObject { ["Errors"] = new JArray("No such endpoint: " + path) });
        }

        private static (int, JToken) NotAllowed()
        {
            return (405, new JObject { ["Errors"] = new JArray("Method not allowed") });
        }

        #region Login and notifications

        /// <summary>VALIDATE_LOGIN: the user whose name (or e-mail) and password match, else {} (the empty user).</summary>
        private JToken Login(string body, string host)
        {
            JObject login = Store.ReadJson(body);
            string loginId = (string)Store.Get(login, "LoginId") ?? "";
            string password = (string)Store.Get(login, "Password");
            var user = _store.Rows("users").OfType<JObject>().FirstOrDefault(u =>
                (string.Equals((string)u["UserName"], loginId.Trim(), StringComparison.OrdinalIgnoreCase) ||
                 string.Equals((string)u["Email"], loginId.Trim(), StringComparison.OrdinalIgnoreCase)) &&
                (string)u["Password"] == password);
            return user == null ? new JObject() : Output(user, "users", host);
        }

        /// <summary>POST api/Notifications/Send {"FromInspectorId","Message"}: notificationReceived on every hub client.</summary>
        private static JToken Notify(string body)
        {
            JObject request = Store.ReadJson(body);
            string from = Store.Get(request, "FromInspectorId")?.ToString();
            string message = Store.Get(request, "Message")?.ToString();
            GlobalHost.ConnectionManager.GetHubContext<InspectionJobsHub>().Clients.All.notificationReceived(from, message);
            return new JObject { ["Success"] = true };
        }

        #endregion

        #region GET lists and the bulk fetch

        private JToken GetList(string collection, string listKey, Dictionary<string, string> query, string host)
        {
            var errors = new JArray();
            IEnumerable<JObject> rows = _store.All(collection);
            int? rigId = QueryInt(query, "RigId", errors);
            int? jobNo = QueryInt(query, "JobNo", errors);
            if (collection == "zones" || collection == "areas" || collection == "levels")
            {
                if (rigId != null)
                    rows = rows.Where(r => RigOf(collection, r) == rigId);
            }
            else if (collection == "jobInspectors")
            {
                if (jobNo != null)
                    rows = rows.Where(r => Store.Int(Store.Get(r, "JobNo")) == jobNo);
                if (rigId != null)
                    rows = rows.Where(r => RigOf("jobs", _store.Find("jobs", Store.Int(Store.Get(r, "JobNo")))) == rigId);
            }
            var items = new JArray(errors.Count > 0 ? new JObject[0] : rows.Select(r => Output(r, collection, host)).ToArray());

            var reply = new JObject
            {
                ["Id"] = 0,
                ["Errors"] = errors,
                ["TotalRecords"] = items.Count,
                [listKey] = items,
            };
            if (collection == "organizationSettings")
                reply["Success"] = errors.Count == 0;
            return reply;
        }

        /// <summary>
        /// The paged bulk fetch: the items of the rig (item → level → area → zone.RigID) in ItemId order,
        /// MaxRecords a page, with their pictures, the job's results and corrective actions and those
        /// actions' pictures. TotalRecords is the rig's item count on every page.
        /// </summary>
        private JToken GetBulk(Dictionary<string, string> query, string host)
        {
            var errors = new JArray();
            int? rigId = QueryInt(query, "RigId", errors);
            int? jobNo = QueryInt(query, "JobNo", errors);
            int page = Math.Max(1, QueryInt(query, "PageNumber", errors) ?? 1);
            int maxRecords = QueryInt(query, "MaxRecords", errors) ?? 250;
            if (maxRecords <= 0) maxRecords = 250;

            var rigItems = _store.All("items").Where(i => rigId != null && RigOf("items", i) == rigId).ToList();
            var pageItems = rigItems.Skip((page - 1) * maxRecords).Take(maxRecords).ToList();
            var itemIds = new HashSet<int?>(pageItems.Select(i => Store.Int(Store.Get(i, "ItemId"))));
            Func<JObject, bool> ofJob = r =>
            {
                int? rowJob = Store.Int(Store.Get(r, "JobNo"));
                return rowJob == null || rowJob == 0 || rowJob == jobNo;
            };
            var pictures = _store.All("itemPictures").Where(p => itemIds.Contains(Store.Int(Store.Get(p, "ItemId")))).ToList();
            var results = _store.All("results").Where(r => itemIds.Contains(Store.Int(Store.Get(r, "ItemID"))) && ofJob(r)).ToList();
            var actions = _store.All("correctiveActions").Where(a => itemIds.Contains(Store.Int(Store.Get(a, "ItemID"))) && ofJob(a)).ToList();
            var actionIds = new HashSet<int?>(actions.Select(a => Store.Int(Store.Get(a, "carID"))));
            var actionPictures = _store.All("caPictures").Where(p => actionIds.Contains(Store.Int(Store.Get(p, "carID")))).ToList();

            if (errors.Count > 0)
                Console.WriteLine("Bulk fetch: " + string.Join("; ", errors));
            return new JObject
            {
                ["TotalRecords"] = rigItems.Count,
                ["InspectionItems"] = new JArray(pageItems.Select(r => Output(r, "items", host))),
                ["Inspection_Item_Pictures"] = new JArray(pictures.Select(r => Output(r, "itemPictures", host))),
                ["InspectionResults"] = new JArray(results.Select(r => Output(r, "results", host))),
                ["CorrectiveActions"] = new JArray(actions.Select(r => Output(r, "correctiveActions", host))),
                ["CorrectiveActionPictures"] = new JArray(actionPictures.Select(r => Output(r, "caPictures", host))),
            };
        }

        /// <summary>The rig a row belongs to, following item → level → area → zone → RigID.</summary>
        private int? RigOf(string collection, JObject row)
        {
            if (row == null) return null;
            switch (collection)
            {
                case "items": return RigOf("levels", _store.Find("levels", Store.Int(Store.Get(row, "LevelId"))));
                case "levels": return RigOf("areas", _store.Find("areas", Store.Int(Store.Get(row, "AreaID"))));
                case "areas": return RigOf("zones", _store.Find("zones", Store.Int(Store.Get(row, "ZoneID"))));
                default: return Store.Int(Store.Get(row, "RigID"));
            }
        }

        private static int? QueryInt(Dictionary<string, string> query, string key, JArray errors)
        {
            if (!query.TryGetValue(key, out string text) || string.IsNullOrWhiteSpace(text)) return null;
            if (int.TryParse(text, out int value)) return value;
            errors.Add(key + " must be a whole number");
            return null;
        }

        /// <summary>
        /// A stored row as the client reads it: null members left out (R3), SyncId = str(own id) (§4.4),
        /// and "/files/..." paths made absolute with the request's Host.
        /// </summary>
        private static JObject Output(JObject row, string collection, string host)
        {
            var output = new JObject();
            foreach (var property in row.Properties())
            {
                if (property.Name.StartsWith("_") || property.Value.Type == JTokenType.Null) continue;
                output[property.Name] = Absolute(property.Value.DeepClone(), host);
            }
            if (row.Property("SyncId") != null)
                output["SyncId"] = Store.Int(Store.Get(row, Store.IdFields[collection]))?.ToString();
            return output;
        }

        private static JToken Absolute(JToken value, string host)
        {
            if (value.Type == JTokenType.String && ((string)value).StartsWith("/files/"))
                return "http://" + host + (string)value;
            return value;
        }

        #endregion

        #region Saves

        private JToken SaveAll(string collection, string wrapper, string body, string host)
        {
            JObject request = Store.ReadJson(body);
            var results = new JArray();
            if (!(Store.Get(request, wrapper) is JArray elements))
            {
                Console.WriteLine($"Save {collection}: the body has no \"{wrapper}\" list");
                return results;
            }
            foreach (var element in elements)
            {
                if (element is JObject row)
                    results.Add(SaveOne(collection, row, host));
                else
                    results.Add(Result(null, null, collection, "An element of " + wrapper + " is not an object"));
            }
            _store.Save();
            return results;
        }

        /// <summary>Inserts (id 0 or null) or updates one posted element; returns its SyncResult.</summary>
        private JObject SaveOne(string collection, JObject element, string host)
        {
            string idField = Store.IdFields[collection];
            JToken syncToken = Store.Get(element, "SyncId");
            string syncId = syncToken == null || syncToken.Type == JTokenType.Null ? null : syncToken.ToString();
            int? id = Store.Int(Store.Get(element, idField));
            bool isNew = id == null || id <= 0;
            JObject row = isNew ? null : _store.Find(collection, id);
            if (!isNew && row == null)
                return Result(syncId, id.ToString(), collection, $"{idField} {id} does not exist on the server");

            string error = Validate(collection, element, isNew);
            byte[] image = null;
            if (error == null && Pictures.ContainsKey(collection))
            {
                string base64 = Store.Get(element, "ImageBase64")?.ToString();
                if (!string.IsNullOrWhiteSpace(base64))
                {
                    try
                    {
                        image = Convert.FromBase64String(base64.Substring(base64.IndexOf(',') + 1).Trim());
                    }
                    catch (FormatException)
                    {
                        error = "ImageBase64 is not valid base64";
                    }
                }
            }
            if (error != null)
                return Result(syncId, isNew ? null : id.ToString(), collection, error);

            string now = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss");
            if (isNew)
            {
                id = _store.NextId(collection);
                row = new JObject { [idField] = id };
                _store.Rows(collection).Add(row);
            }
            string ownFiles = "http://" + host + "/files/";
            foreach (var property in element.Properties())
            {
                string name = property.Name;
                JToken value = property.Value;
                if (string.Equals(name, idField, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(name, "SyncId", StringComparison.OrdinalIgnoreCase) ||
                    LocalOnly.Contains(name) || IsLocalKey(name) || value.Type == JTokenType.Null)
                    continue;
                if (string.Equals(name, "CreatedBy", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(name, "ModifiedBy", StringComparison.OrdinalIgnoreCase))
                {
                    // UserInfo {"Id","Name"} in requests, a plain user id string in replies.
                    string userId = value is JObject user ? Store.Get(user, "Id")?.ToString() : value.ToString();
                    if (userId == null) continue;
                    Store.Set(row, name, userId);
                    var byId = Store.Get(element, name + "Id");
                    if (byId == null || byId.Type == JTokenType.Null)
                        Store.Set(row, name + "Id", userId);
                    continue;
                }
                if (value.Type == JTokenType.String && ((string)value).StartsWith(ownFiles, StringComparison.OrdinalIgnoreCase))
                    value = "/files/" + ((string)value).Substring(ownFiles.Length);
                Store.Set(row, name, value.DeepClone());
            }
            if (isNew && Store.Get(row, "CreatedOn") == null)
                Store.Set(row, "CreatedOn", now);
            var modifiedOn = Store.Get(element, "ModifiedOn");
            if (modifiedOn == null || modifiedOn.Type == JTokenType.Null)
                Store.Set(row, "ModifiedOn", now);
            if (isNew)
                row["SyncId"] = syncId;  // kept as posted (DELETE_INSPECTION_RESULT may name it); replies show str(id)

            var result = Result(syncId, id.ToString(), collection, null);
            if (Pictures.TryGetValue(collection, out var picture))
            {
                if (image != null)
                {
                    string file = $"{picture.Prefix}{id}_{DateTime.Now:yyyyMMddHHmmssfff}{Extension(image)}";
                    File.WriteAllBytes(Path.Combine(_store.FilesDir, file), image);
                    Store.Set(row, "PicturePath", "/files/" + file);
                    Store.Set(row, "ThumbnailPath", "/files/" + file);
                    if (string.IsNullOrWhiteSpace(Store.Get(row, picture.NameField)?.ToString()))
                        Store.Set(row, picture.NameField, file);
                }
                result["PictureId"] = id.ToString();
                result["ImagePath"] = Absolute(Store.Get(row, "PicturePath") ?? JValue.CreateNull(), host);
                result["ImageThumbnailPath"] = Absolute(Store.Get(row, "ThumbnailPath") ?? JValue.CreateNull(), host);
            }
            return result;
        }

        /// <summary>The refusal text for an element, or null when it can be stored.</summary>
        private string Validate(string collection, JObject element, bool isNew)
        {
            if (Required.TryGetValue(collection, out string field))
            {
                JToken value = Store.Get(element, field);
                bool missing = value == null || value.Type == JTokenType.Null;
                if ((isNew && missing) || (!missing && value.ToString().Trim().Length == 0))
                    return field + " is required";
            }
            if (Parents.TryGetValue(collection, out var parents))
            {
                foreach (var (parentField, parent, needed) in parents)
                {
                    JToken value = Store.Get(element, parentField);
                    int? parentId = Store.Int(value);
                    if (value == null || value.Type == JTokenType.Null || (!needed && parentId == 0))
                    {
                        if (isNew && needed) return parentField + " is required";
                        continue;
                    }
                    if (_store.Find(parent, parentId) == null)
                        return $"{parentField} {value} does not exist on the server";
                }
            }
            return null;
        }

        /// <summary>Client-local keys (mZoneID, mItemId, mcarID, minspectionpromptID, mIns_res_ID, ...).</summary>
        private static bool IsLocalKey(string name)
        {
            return name.Length > 1 && name[0] == 'm' &&
                (char.IsUpper(name[1]) || name.StartsWith("mcar") || name.StartsWith("mins"));
        }

        private static string Extension(byte[] image)
        {
            if (image.Length > 3 && image[0] == 0x89 && image[1] == 0x50 && image[2] == 0x4E && image[3] == 0x47) return ".png";
            if (image.Length > 2 && image[0] == 0x47 && image[1] == 0x49 && image[2] == 0x46) return ".gif";
            if (image.Length > 1 && image[0] == 0x42 && image[1] == 0x4D) return ".bmp";
            return ".jpg";
        }

        private static JObject Result(string syncId, string entityId, string entityName, string error)
        {
            return new JObject
            {
                ["SyncId"] = syncId,
                ["EntityId"] = entityId,
                ["ErrorOccured"] = error != null,
                ["ErrorMessage"] = error,
                ["SyncDate"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss"),
                ["PictureId"] = null,
                ["ImagePath"] = null,
                ["ImageThumbnailPath"] = null,
                ["EntityName"] = entityName,
                ["LocalFKId"] = 0,
                ["LocalFKId1"] = 0,
                ["LocalFKId2"] = 0,
                ["LocalFKId3"] = 0,
            };
        }

        #endregion

        #region Deletes

        /// <summary>
        /// Deletes by id ({"Ids":[n | {"Id":n} | any one-number object]}) or by posted picture elements.
        /// An id the server does not hold counts as deleted, so the client can drop its row too.
        /// </summary>
        private JToken DeleteAll(string collection, string wrapper, string body)
        {
            JObject request = Store.ReadJson(body);
            var results = new JArray();
            if (!(Store.Get(request, wrapper) is JArray elements))
            {
                Console.WriteLine($"Delete {collection}: the body has no \"{wrapper}\" list");
                return results;
            }
            string idField = Store.IdFields[collection];
            bool byIds = wrapper == "Ids";
            foreach (var element in elements)
            {
                int? id;
                string syncId;
                if (byIds)
                {
                    id = element is JObject entity
                        ? Store.Int(Store.Get(entity, "Id")) ?? entity.Properties().Select(p => Store.Int(p.Value)).FirstOrDefault(n => n != null)
                        : Store.Int(element);
                    syncId = id?.ToString();
                }
                else
                {
                    id = Store.Int(Store.Get(element as JObject, idField));
                    JToken syncToken = Store.Get(element as JObject, "SyncId");
                    syncId = syncToken == null || syncToken.Type == JTokenType.Null ? id?.ToString() : syncToken.ToString();
                }
                if (id == null)
                {
                    results.Add(Result(syncId, null, collection, "No id to delete"));
                    continue;
                }
                JObject row = collection == "results" ? FindResult(id.Value) : _store.Find(collection, id);
                if (row != null)
                    DeleteRow(collection, row);
                var result = Result(syncId, id.ToString(), collection, null);
                if (!byIds) result["PictureId"] = id.ToString();
                results.Add(result);
            }
            _store.Save();
            return results;
        }

        /// <summary>
        /// DELETE_INSPECTION_RESULT sends the client's local key: a row with that id whose own SyncId agrees,
        /// else the row that was created with that SyncId, else the row with that id.
        /// </summary>
        private JObject FindResult(int id)
        {
            string key = id.ToString();
            JObject byId = _store.Find("results", id);
            string byIdSync = (string)byId?["SyncId"];
            if (byId != null && (byIdSync == null || byIdSync == key)) return byId;
            return _store.Rows("results").OfType<JObject>().FirstOrDefault(r => (string)r["SyncId"] == key) ?? byId;
        }

        private void DeleteRow(string collection, JObject row)
        {
            if (Cascades.TryGetValue(collection, out var children))
            {
                int? id = Store.Int(Store.Get(row, Store.IdFields[collection]));
                foreach (var (child, field) in children)
                {
                    foreach (var childRow in _store.Rows(child).OfType<JObject>().Where(c => Store.Int(Store.Get(c, field)) == id).ToList())
                        DeleteRow(child, childRow);
                }
            }
            _store.Remove(collection, row);
        }

        #endregion

        #region Files and replies

        /// <summary>GET /files/&lt;name&gt;: any file in the files folder (pictures, an update XML, an installer).</summary>
        private async Task ServeFile(IOwinContext context, string name)
        {
            name = Uri.UnescapeDataString(name);
            string path = Path.Combine(_store.FilesDir, name);
            if (name.Length == 0 || name.Contains("/") || name.Contains("\\") || name.Contains("..") || !File.Exists(path))
            {
                Console.WriteLine($"{DateTime.Now:HH:mm:ss} GET /files/{name} -> 404");
                await Send(context, 404, "text/plain", Encoding.UTF8.GetBytes("Not found"));
                return;
            }
            string contentType;
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".png": contentType = "image/png"; break;
                case ".jpg": case ".jpeg": contentType = "image/jpeg"; break;
                case ".gif": contentType = "image/gif"; break;
                case ".bmp": contentType = "image/bmp"; break;
                case ".xml": contentType = "application/xml"; break;
                case ".pdf": contentType = "application/pdf"; break;
                case ".txt": contentType = "text/plain"; break;
                default: contentType = "application/octet-stream"; break;
            }
            Console.WriteLine($"{DateTime.Now:HH:mm:ss} GET /files/{name} -> 200");
            await Send(context, 200, contentType, File.ReadAllBytes(path));
        }

        private static async Task Send(IOwinContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength = body.Length;
            await context.Response.Body.WriteAsync(body, 0, body.Length);
        }

        #endregion
    }
}
