/*
 * Builds a new HttpClient on each call, based at the Host setting, asking for JSON and sending the
 * session access token.
 */
using PAY.Common.Entities;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Mvc;

namespace PAY.Web.Controllers.Base
{
    public class BaseController : Controller
    {
        protected HttpClient httpClient()
        {
            HttpClient client = new HttpClient();
            
            // Throws if the Host setting is missing, because ToString runs on null.
            client.BaseAddress = new System.Uri(System.Configuration.ConfigurationManager.AppSettings["Host"].ToString());

            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

            // Without a session token, this sends "Bearer " alone.
            client.DefaultRequestHeaders.Add("Authorization", string.Format("Bearer {0}", Session["AccessToken"]));
            return client;
        }
    }
    
}
