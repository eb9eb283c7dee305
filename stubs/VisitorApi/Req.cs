// Stands in for the app's backend: reads a request the way the app sends it (Newtonsoft JSON with
// PascalCase names, ids as numbers or numeric strings, or multipart form fields) and finds the
// calling user from the sub in the body or from an "Authorization: Bearer <token>" header.
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace VisitorApi
{
    /// <summary>
    /// A JSON object read with case-insensitive names and lenient types.
    /// </summary>
    public class J
    {
        private static readonly JsonNodeOptions NodeOptions = new JsonNodeOptions { PropertyNameCaseInsensitive = true };

        public JsonObject Node { get; }

        public J(JsonObject node)
        {
            Node = node ?? new JsonObject(NodeOptions);
        }

        public static J Parse(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return new J(null);
            try
            {
                return new J(JsonNode.Parse(text, NodeOptions) as JsonObject);
            }
            catch (JsonException)
            {
                return new J(null);
            }
        }

        public static J FromForm(IFormCollection form)
        {
            var node = new JsonObject(NodeOptions);
            foreach (var field in form)
            {
                node[field.Key] = field.Value.ToString();
            }
            return new J(node);
        }

        public bool Has(string name)
        {
            return Node.TryGetPropertyValue(name, out var v) && v != null;
        }

        public string Str(string name)
        {
            if (!Node.TryGetPropertyValue(name, out var v) || v is not JsonValue value) return null;
            return value.GetValueKind() == JsonValueKind.String ? value.GetValue<string>() : value.ToJsonString();
        }

        public int Int(string name)
        {
            return IntOrNull(name) ?? 0;
        }

        public int? IntOrNull(string name)
        {
            var s = Str(name);
            return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : null;
        }

        public decimal Dec(string name)
        {
            var s = Str(name);
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out var d) ? d : 0m;
        }

        public double Dbl(string name)
        {
            var s = Str(name);
            return double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0d;
        }

        public bool Bool(string name)
        {
            var s = Str(name);
            return bool.TryParse(s, out var b) && b;
        }

        /// <summary>Dates without a zone are taken as UTC, like the ones with Z.</summary>
        public DateTime? Date(string name)
        {
            var s = Str(name);
            if (string.IsNullOrEmpty(s)) return null;
            if (!DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var d)) return null;
            return State.Utc(d);
        }

        public J Obj(string name)
        {
            return Node.TryGetPropertyValue(name, out var v) && v is JsonObject o ? new J(o) : null;
        }

        public List<J> Arr(string name)
        {
            if (!Node.TryGetPropertyValue(name, out var v) || v is not JsonArray a) return new List<J>();
            return a.OfType<JsonObject>().Select(o => new J(o)).ToList();
        }

        public List<int> Ints(string name)
        {
            if (!Node.TryGetPropertyValue(name, out var v) || v is not JsonArray a) return new List<int>();
            var list = new List<int>();
            foreach (var item in a.OfType<JsonValue>())
            {
                var s = item.GetValueKind() == JsonValueKind.String ? item.GetValue<string>() : item.ToJsonString();
                if (int.TryParse(s, out var i)) list.Add(i);
            }
            return list;
        }
    }

    /// <summary>
    /// One call: its body, query, uploaded files and the user its bearer token names.
    /// </summary>
    public class Req
    {
        public HttpContext Context { get; private set; }
        public J Body { get; private set; }
        public IFormFileCollection Files { get; private set; }
        public string TokenSub { get; private set; }

        public static async Task<Req> Read(HttpContext context, State state)
        {
            var req = new Req { Context = context };
            if (context.Request.HasFormContentType)
            {
                var form = await context.Request.ReadFormAsync();
                req.Body = J.FromForm(form);
                req.Files = form.Files;
            }
            else
            {
                using var reader = new StreamReader(context.Request.Body);
                req.Body = J.Parse(await reader.ReadToEndAsync());
            }
            var auth = context.Request.Headers.Authorization.ToString();
            if (auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                lock (state)
                {
                    state.Tokens.TryGetValue(auth.Substring(7).Trim(), out var sub);
                    req.TokenSub = sub;
                }
            }
            return req;
        }

        public string Query(string name)
        {
            foreach (var pair in Context.Request.Query)
            {
                if (string.Equals(pair.Key, name, StringComparison.OrdinalIgnoreCase)) return pair.Value.ToString();
            }
            return null;
        }

        public int QueryInt(string name)
        {
            return int.TryParse(Query(name), out var i) ? i : 0;
        }

        /// <summary>
        /// The user's sub: the first of the named body fields that is set, else the bearer token's.
        /// </summary>
        public string Sub(params string[] names)
        {
            foreach (var name in names)
            {
                var s = Body.Str(name);
                if (!string.IsNullOrEmpty(s)) return s;
            }
            return TokenSub;
        }
    }
}
