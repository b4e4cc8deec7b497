/*
 * Creates an issue in the SOP project through the Jira REST API v3, authenticating with Basic
 * credentials built from an email and API token. IngresaTarea builds the fields object, adds a
 * parent only when a key is given, posts it as JSON and blocks for the reply. It returns the
 * response body in both cases, so callers must check responseStatusCode to tell the created
 * issue's JSON from an error payload.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;

namespace Sistema_PostVenta
{
    public class JiraIngresoTarea
    {
        /// <summary>
        /// Status of the last request. It stays OK until IngresaTarea runs.
        /// </summary>
        public HttpStatusCode responseStatusCode;

        public JiraIngresoTarea()
        {
            this.responseStatusCode = HttpStatusCode.OK;
        }
        public string IngresaTarea(string correoJira, string apiKeyJira, string description, string prioridad
            , string nombreCliente, string incidenciaNum, string keyTipoCaso, string idJiraUsuario, string titulo)
        {
            using (HttpClient cliente = new HttpClient())
            {
                var url = MdlVariables.urlJira + "/rest/api/3/issue";

                string tokenApiUsuario = Convert.ToBase64String(
                        System.Text.Encoding.ASCII.GetBytes(string.Format("{0}:{1}", correoJira, apiKeyJira))
                    );

                cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", tokenApiUsuario);

                cliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                Dictionary<string, object> parametros = new Dictionary<string, object>() {
                {"assignee",new {id="ASSIGNEE_ACCOUNT_ID" } },
                {"description", new {content=new [] { new {content= new [] { new {text=description, type="text" } }, type="paragraph" } },type="doc",version=1  } },
                {"issuetype",new {id ="10071" } },
                {"labels", new List<string> { prioridad, nombreCliente, incidenciaNum } },
                {"project", new {key= "SOP" } },
                {"reporter",new {id= idJiraUsuario } },
                {"summary",titulo }
                };


                // Parent is set only for a non-empty key, which places the new issue under that
                // one.
                if (!string.IsNullOrEmpty(keyTipoCaso))
                    parametros.Add("parent", new { key = keyTipoCaso });

                var json = Newtonsoft.Json.JsonConvert.SerializeObject(new { fields = parametros });

                var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");

                var respuesta = cliente.PostAsync(url, content).GetAwaiter().GetResult();

                responseStatusCode = respuesta.StatusCode;

                if (respuesta.IsSuccessStatusCode)
                {
                    var response = respuesta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return response;
                }
                else
                {
                    var error = respuesta.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return error;
                }
            }
        }
    }
}
