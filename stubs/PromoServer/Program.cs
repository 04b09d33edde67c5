// Stand-in for the game's promo-code server: ReturnCheckCode / ConsumePromoCode (PanelRedeemCode) and ConsumeDragonCode.aspx (PromoManager).
using System.Text.Encodings.Web;
using System.Text.Json;
using Dragons;

namespace PromoServer
{
    public class PromoCode
    {
        public string GiftType;
        public int Amount;
        public bool Used;
        public bool Disabled;
    }

    public class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var app = builder.Build();
            app.Urls.Add("http://127.0.0.1:" + (builder.Configuration["port"] ?? "8085"));
            var server = new Program(ParseCodes(builder.Configuration["codes"]));
            app.Run(server.HandleAsync);
            return app;
        }

        public static Dictionary<string, PromoCode> ParseCodes(string spec)
        {
            var codes = new Dictionary<string, PromoCode>(StringComparer.OrdinalIgnoreCase);
            foreach (var entry in (spec ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var pair = entry.Split('=', 2);
                var value = pair.Length > 1 ? pair[1].Trim() : "";
                var gift = value.Split(':', 2);
                codes[pair[0].Trim()] = new PromoCode
                {
                    Used = value.Equals("used", StringComparison.OrdinalIgnoreCase),
                    Disabled = value.Equals("disabled", StringComparison.OrdinalIgnoreCase),
                    GiftType = gift[0].ToLowerInvariant(),
                    Amount = gift.Length > 1 && int.TryParse(gift[1], out var n) ? n : 1,
                };
            }
            return codes;
        }

        private static readonly JsonSerializerOptions jsonOptions = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        private readonly Dictionary<string, PromoCode> codes;

        public Program(Dictionary<string, PromoCode> codes)
        {
            this.codes = codes;
        }

        public async Task HandleAsync(HttpContext context)
        {
            var query = context.Request.Query;
            var endpoint = (context.Request.Path.Value ?? "").TrimEnd('/').Split('/')[^1];
            string code = query["code"].ToString().Trim();
            object answer = endpoint.ToLowerInvariant() switch
            {
                "returncheckcode" => Answer(code, Passes("PASSCODE_SECRET", query["passcode"]), false, "SERVER_CHECK_SECRET", true),
                "consumepromocode" => Answer(code, Passes("CONSUME_SECRET", query["passcode"]), true, "SERVER_CONSUME_SECRET", false),
                "consumedragoncode.aspx" => query["method"].ToString().ToLowerInvariant() switch
                {
                    "check" => Answer(code, PassesSalted("<CHECK_HASH_KEY>", query["val"]), false, "<CHECK_VERIFY_SECRET>", true),
                    "consume" => Answer(code, PassesSalted("<CONSUME_HASH_KEY>", query["val"]), true, "<CONSUME_VERIFY_SECRET>", true),
                    _ => Error("Unknown method"),
                },
                _ => null,
            };
            if (answer == null)
            {
                context.Response.StatusCode = StatusCodes.Status404NotFound;
                return;
            }
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(JsonSerializer.Serialize(answer, answer.GetType(), jsonOptions));
        }

        private object Answer(string code, bool passcodeOk, bool consume, string serverSecret, bool withGift)
        {
            if (!passcodeOk) return Error("Invalid hash key");
            lock (codes)
            {
                if (!codes.TryGetValue(code, out var promo)) return Error("Code not found");
                if (promo.Disabled) return Error("This code is disabled");
                if (promo.Used) return Error("This code has already been used");
                if (consume) promo.Used = true;
                var hash = Security.newhash(serverSecret);
                if (!withGift) return new { HashData = hash, Status = "pass", Msg = "consumed" };
                bool keys = promo.GiftType == "keys";
                return new
                {
                    HashData = hash,
                    Status = "pass",
                    Msg = consume ? "consumed" : "",
                    GiftType = promo.GiftType,
                    GiftAmount = keys ? promo.Amount : 1,
                    ItemID = keys ? 0 : promo.Amount,
                };
            }
        }

        private static object Error(string message) => new { HashData = "", Status = "error", Msg = message };

        private static bool Passes(string secret, string passcode)
        {
            try
            {
                return !string.IsNullOrEmpty(passcode) && Security.VerifyHash(secret, "MD5", passcode.Replace(' ', '+'));
            }
            catch (FormatException)
            {
                return false;
            }
        }

        private static bool PassesSalted(string secret, string val)
        {
            var parts = (val ?? "").Replace(' ', '+').Split("::~");
            try
            {
                return parts.Length == 2 && Passes(secret, parts[0])
                    && Security.ComputeHash(secret, "MD5", Convert.FromBase64String(parts[1])) == parts[0];
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
