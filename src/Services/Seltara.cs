/*
 * Sends JSON requests to a single fixed base address and hands back the response body as a string.
 * Each method creates its own HttpClient. A "token" header is added only when the token argument
 * differs from string.Empty. The caller's path is appended to the base address, and the method
 * returns null instead of a body whenever the status code is not a success. The calls share no
 * state except the constant base address.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace EllaBex.Services
{
    class Seltara
    {
        /// <summary>
        /// Request paths are joined straight onto this value with no separator added, so callers
        /// pass paths relative to it.
        /// </summary>
        const string UrlBase = "https://api.server.example:6100/api/";

        /// <summary>
        /// Serializes the argument with Json.NET and posts it; despite the dynamic return type, the
        /// result is either the raw response text or null, never a deserialized object.
        /// </summary>
        public async Task<dynamic> PostJsonAsync(string url, string token, dynamic objetos)
        {
            var client = new HttpClient();

            string dados = JsonConvert.SerializeObject(objetos);
            var content = new StringContent(dados, Encoding.UTF8, "application/json");
            content.Headers.ContentType = new MediaTypeHeaderValue("application/json");

            if (token != string.Empty)
            {
                client.DefaultRequestHeaders.Add("token", token);
            }

            HttpResponseMessage resposta = await client.PostAsync(UrlBase + url, content);

            if (!resposta.IsSuccessStatusCode)
            {
                return null;
            }

            var respostaString = await resposta.Content.ReadAsStringAsync();
            return respostaString;
        }

        public async Task<dynamic> GetJsonAsync(string endPoint, string token)
        {
            // The four-second timeout applies only to GET; when it expires HttpClient cancels the
            // request and the await throws instead of returning null.
            using (HttpClient client = new HttpClient() { Timeout = TimeSpan.FromSeconds(4) })
            {
                if (token != string.Empty)
                {
                    client.DefaultRequestHeaders.Add("token", token);
                }

                HttpResponseMessage resposta = await client.GetAsync(UrlBase + endPoint);

                if (!resposta.IsSuccessStatusCode)
                {
                    return null;
                }

                string respostaString = await resposta.Content.ReadAsStringAsync();
                return respostaString;
            }
        }

        /// <summary>
        /// The address is base + url + objetos.RegistrationCode, bound at runtime through dynamic,
        /// so the payload must expose that member or the call throws before any request is sent.
        /// </summary>
        public async Task<dynamic> PutJsonAsync(string url, string token, dynamic objetos)
        {
            using (var client = new HttpClient())
            {
                string dados = JsonConvert.SerializeObject(objetos);
                using (var content = new StringContent(dados, Encoding.UTF8, "application/json"))
                {
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    if (token != string.Empty)
                    {
                        client.DefaultRequestHeaders.Add("token", token);
                    }

                    var response = await client.PutAsync($"{UrlBase}{url}{objetos.RegistrationCode}",content);

                    if (!response.IsSuccessStatusCode)
                    {
                        return null;
                    }

                    string respostaString = await response.Content.ReadAsStringAsync();
                    return respostaString;
                }
            }
        }
    }
}
