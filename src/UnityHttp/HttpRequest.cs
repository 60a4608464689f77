/*
 * Response callback that takes a success flag, the HttpStatusCode and the response string.
 */
using System.Net;
using System.Security.Authentication;
using UnityEngine;

namespace UnityHttp
{
    public delegate void HttpResponseHandler(bool isSuccess, HttpStatusCode httpStatusCode, string response);
}
