// Stand-in for the web service /nesd/ndps.asmx/ that the app posts complaints and ratings to. It
// decrypts every form field with the key that App.EncryptText uses, prints what it received, and
// keeps the complaints and ratings while it runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace StandIn
{
    public class WebService : IDisposable
    {
        static readonly byte[] Key = Encoding.UTF8.GetBytes("CFL@Landaria#Key");
        static readonly byte[] IV = Encoding.UTF8.GetBytes("CFL@Landaria#IV0");
        readonly HttpListener listener = new HttpListener();
        readonly TextWriter log;
        long lastNumber;

        // Each complaint's decrypted fields by its reference number, and each rating's, in order.
        public readonly Dictionary<string, Dictionary<string, string>> Complaints = new Dictionary<string, Dictionary<string, string>>();
        public readonly List<Dictionary<string, string>> Ratings = new List<Dictionary<string, string>>();

        public WebService(int port, TextWriter log)
        {
            this.log = log;
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/nesd/ndps.asmx/");
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose() => listener.Close();

        async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string answer;
                try
                {
                    answer = Answer(context.Request);
                    context.Response.StatusCode = answer == null ? 404 : 200;
                }
                catch (Exception e)
                {
                    // A field that does not decrypt, as the real service would refuse it.
                    answer = e.Message;
                    context.Response.StatusCode = 500;
                }
                context.Response.OutputStream.Write(Encoding.UTF8.GetBytes(answer ?? "No such method"));
                context.Response.Close();
            }
        }

        string Answer(HttpListenerRequest request)
        {
            string body = new StreamReader(request.InputStream).ReadToEnd();
            Dictionary<string, string> fields = body.Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split('=', 2))
                .ToDictionary(pair => WebUtility.UrlDecode(pair[0]), pair => Decrypt(WebUtility.UrlDecode(pair.Length > 1 ? pair[1] : "")));
            string method = request.Url.Segments.Last();
            log.WriteLine(method + ": " + string.Join(", ", fields.Select(f => f.Key + "=" + f.Value)));
            lock (Complaints)
            {
                return method == "CFH_InsertComplaint" ? InsertComplaint(fields)
                    : method == "CFH_InsertFeedback" ? InsertFeedback(fields)
                    : null;
            }
        }

        string InsertComplaint(Dictionary<string, string> fields)
        {
            if (string.IsNullOrEmpty(Field(fields, "Dis_Code")) || string.IsNullOrEmpty(Field(fields, "Complaint_Description")))
                return "Failed To Save Complaint";
            // Numbers from the clock, each above the last, so that a later one sorts after as text.
            lastNumber = Math.Max(lastNumber + 1, long.Parse(DateTime.Now.ToString("yyyyMMddHHmmssfff")));
            string refrenceNo = "CFL" + lastNumber;
            Complaints[refrenceNo] = fields;
            return JsonSerializer.Serialize(new { Message = "Complaint Saved Successfully", RefrenceNo = refrenceNo });
        }

        string InsertFeedback(Dictionary<string, string> fields)
        {
            if (!Complaints.ContainsKey(Field(fields, "Reference_No")) || !int.TryParse(Field(fields, "Rating"), out int rating) || rating < 1 || rating > 5)
                return "Failed To Save Rating/Feedback";
            Ratings.Add(fields);
            return "Rating/Feedback Saved Successfully";
        }

        static string Field(Dictionary<string, string> fields, string name) => fields.TryGetValue(name, out string value) ? value : "";

        static string Decrypt(string base64)
        {
            byte[] cipher = Convert.FromBase64String(base64);
            using (Aes aes = Aes.Create())
            using (ICryptoTransform decryptor = aes.CreateDecryptor(Key, IV))
            {
                return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(cipher, 0, cipher.Length));
            }
        }
    }
}
