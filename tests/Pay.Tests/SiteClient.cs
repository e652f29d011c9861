using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Pay.Tests
{
    /// <summary>
    /// What a signed-in browser does: sign in on the sign-in page, then post forms and read the
    /// answers (JSON for the pages' own endpoints).
    /// </summary>
    public static class SiteClient
    {
        /// <summary>A client whose session is signed in as userName.</summary>
        public static HttpClient SignIn(this SiteFixture site, string userName)
        {
            var client = site.NewClient();
            Assert.DoesNotContain("Unknown user name.", client.Post("Account/Login", "userName", userName));
            return client;
        }

        /// <summary>Posts the fields (name, value, name, value, ...) as a form; returns the body of the answer.</summary>
        public static string Post(this HttpClient client, string url, params string[] fields)
        {
            var form = new List<KeyValuePair<string, string>>();
            for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
            return Body(client.PostAsync(url, new FormUrlEncodedContent(form)).Result, url);
        }

        /// <summary>
        /// Posts a WebForms page back as a browser does: the hidden fields of page (__VIEWSTATE,
        /// __EVENTVALIDATION, ...), then the fields (name, value, ...), e.g. the button pressed.
        /// </summary>
        public static string PostBack(this HttpClient client, string url, string page, params string[] fields)
        {
            return Body(client.PostBackResponse(url, page, fields), url);
        }

        /// <summary>PostBack's answer as it comes (a file, say).</summary>
        public static HttpResponseMessage PostBackResponse(this HttpClient client, string url, string page, params string[] fields)
        {
            var form = Regex.Matches(page, "<input [^>]*type=\"hidden\"[^>]*>").Cast<Match>().SelectMany(input => new[] {
                Regex.Match(input.Value, "name=\"([^\"]*)\"").Groups[1].Value, WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value) }).Concat(fields).ToArray();
            // Encoded here: FormUrlEncodedContent refuses fields as long as a big view state.
            var body = string.Join("&", Enumerable.Range(0, form.Length / 2).Select(i => WebUtility.UrlEncode(form[2 * i]) + "=" + WebUtility.UrlEncode(form[2 * i + 1])));
            return client.PostAsync(url, new StringContent(body, Encoding.UTF8, "application/x-www-form-urlencoded")).Result;
        }

        public static JToken PostJson(this HttpClient client, string url, params string[] fields)
        {
            return JToken.Parse(client.Post(url, fields));
        }

        /// <summary>Posts value as a JSON body (as the site's controllers call its API); returns the body of the answer.</summary>
        public static string PostBody(this HttpClient client, string url, object value)
        {
            return Body(client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(value), Encoding.UTF8, "application/json")).Result, url);
        }

        public static string Get(this HttpClient client, string url)
        {
            return Body(client.GetAsync(url).Result, url);
        }

        /// <summary>Runs one statement on the stand-in's PAY database; returns the first value it reads.</summary>
        public static object Sql(this SiteFixture site, string sql, params object[] values)
        {
            using (var connection = new SqlConnection("Data Source=127.0.0.1," + site.SqlPort + ";Initial Catalog=PAY;User ID=pay;Password=pay"))
            using (var command = new SqlCommand(sql, connection))
            {
                for (int i = 0; i < values.Length; i++) command.Parameters.AddWithValue("@p" + i, values[i]);
                connection.Open();
                return command.ExecuteScalar();
            }
        }

        /// <summary>A jTable answer's records, once its Result is "OK".</summary>
        public static JArray Records(JToken answer)
        {
            Assert.Equal("OK", (string)answer["Result"]);
            return (JArray)answer["Records"];
        }

        /// <summary>The data rows of the table whose id ends with id, each as its cells' text.</summary>
        public static string[][] Grid(string page, string id)
        {
            var table = Regex.Match(page, "<table[^>]*id=\"[^\"]*" + id + "\".*?</table>", RegexOptions.Singleline).Value;
            return Regex.Matches(table, "<tr[^>]*>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().Skip(1)
                .Select(row => Regex.Matches(row.Groups[1].Value, "<td[^>]*>(.*?)</td>", RegexOptions.Singleline).Cast<Match>()
                    .Select(cell => WebUtility.HtmlDecode(Regex.Replace(cell.Groups[1].Value, "<[^>]*>", "")).Trim()).ToArray()).ToArray();
        }

        public static string Body(HttpResponseMessage response, string url)
        {
            var body = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, url + ": " + (int)response.StatusCode + "\n" + body);
            return body;
        }
    }
}
