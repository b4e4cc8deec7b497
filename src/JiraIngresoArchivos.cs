/*
 * Uploads one file as an attachment to an existing Jira issue through the REST API v3 attachments
 * endpoint, with Basic authentication built from an account email and API token. The request
 * blocks until the reply arrives. The HTTP status is kept in a public field so callers can inspect
 * it after a false result.
 */
using System;
using System.Text;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;

namespace Sistema_PostVenta
{
    public class JiraIngresoArchivos
    {
        /// <summary>
        /// Status of the last upload. It starts as OK, so it only means something after
        /// CargarArchivoEnJira has run.
        /// </summary>
        public HttpStatusCode responseStatusCode;
        public JiraIngresoArchivos()
        {
            this.responseStatusCode = HttpStatusCode.OK;
        }

        public bool CargarArchivoEnJira(string correoJira, string apiKeyJira, string issueKey, byte[] archivo,
            string nombreArchivo)
        {
            using (HttpClient cliente = new HttpClient())
            {
                string url = string.Format("{0}/rest/api/3/issue/{1}/attachments", MdlVariables.urlJira, issueKey);

                string tokenApiUsuario = Convert.ToBase64String(
                        System.Text.Encoding.ASCII.GetBytes(string.Format("{0}:{1}", correoJira, apiKeyJira))
                    );

                cliente.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", tokenApiUsuario);

                cliente.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                MultipartFormDataContent multipartFormData = new MultipartFormDataContent();

                multipartFormData.Add(new ByteArrayContent(archivo), "file", nombreArchivo);

                // The attachments endpoint rejects multipart uploads that lack this header.
                cliente.DefaultRequestHeaders.Add("X-Atlassian-Token", "no-check");

                var respuesta = cliente.PostAsync(url, multipartFormData).GetAwaiter().GetResult();

                responseStatusCode = respuesta.StatusCode;

                if (respuesta.IsSuccessStatusCode)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
    }
}
