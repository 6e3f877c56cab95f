// Stands in for the game's server: reads the posted save strings back into the restore and visit lists.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace Server
{
    static class SaveFormat
    {
        // UserBuildingData / UserCatData の ConvertToString と同じ並び
        static readonly string[] Building = { "itemNo", "identity", "useFlag", "x", "y", "r", "charm", "favorite", "typeSort", "value1", "value2" };
        static readonly string[] Cat = { "catNo", "identity", "name", "useFlag", "stroke", "charm", "size", "mix", "wait", "effectId", "effectIdentity", "typeSort", "value1", "value2" };

        public static string Get(UserRec u, string key) => u.Save.GetValueOrDefault(key, "");
        public static int GetInt(UserRec u, string key, int def = 0) => int.TryParse(Get(u, key), out var v) ? v : def;

        /// <summary>"," joined records of "_" joined fields, read by position; an empty piece keeps the default, as UserDataBase.Restore does.</summary>
        static JsonArray Parse(string data, string[] names)
        {
            var list = new JsonArray();
            if (string.IsNullOrEmpty(data)) return list;
            foreach (var rec in data.Split(','))
            {
                var o = new JsonObject();
                foreach (var n in names) o[n] = n == "name" ? "" : 0;
                var parts = rec.Split('_');
                for (int i = 0; i < parts.Length && i < names.Length; i++)
                {
                    if (parts[i] == "") continue;
                    if (names[i] == "name") o["name"] = parts[i];
                    else if (names[i] == "wait") o["wait"] = double.TryParse(parts[i], NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0;
                    else o[names[i]] = int.TryParse(parts[i], out var v) ? v : 0;
                }
                list.Add(o);
            }
            return list;
        }

        /// <summary>The last saved rooms and cats: toyList, furnitureList, interiorList, catList.</summary>
        public static JsonObject Lists(UserRec u) => new()
        {
            ["toyList"] = Parse(Get(u, "toy"), Building),
            ["furnitureList"] = Parse(Get(u, "furniture"), Building),
            ["interiorList"] = Parse(Get(u, "interior"), Building),
            ["catList"] = Parse(Get(u, "cat"), Cat),
        };

        /// <summary>SaveJson with restore = 1: the stored lists and the stored item strings.</summary>
        public static JsonObject RestoreJson(UserRec u)
        {
            var o = Lists(u);
            o["saveDto"] = new JsonObject { ["id"] = u.Id, ["restore"] = 1 };
            var item = new JsonObject { ["id"] = u.Id, ["user_id"] = u.Id };
            foreach (var k in new[] { "int_data", "string_data", "puzzle", "puzzle_drop", "achieve", "contest" }) item[k] = Get(u, k);
            o["itemDto"] = item;
            return o;
        }
    }
}
