/*
 * Sends SOAP requests over HTTP POST and turns the XML responses back into typed objects. Requests
 * are serialized with XmlSerializer instances cached per type and namespace, either as a bare
 * element or wrapped in a SOAP 1.1 envelope by GenerateSoapRequest. The typed overloads of
 * ProcessSoapRequestAsync build that XML and hand the string to the string overload. That overload
 * sets headers, posts, checks the status, picks out the response element and deserializes it with
 * the same namespace. Failures are logged and rethrown to the caller.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.VisualBasic.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using static xCore.modLogger;

namespace xCore;

public static class xSoap
{
    /// <summary>
    /// Used when the caller's timeout is null, zero or negative.
    /// </summary>
    public static readonly TimeSpan DEF_TIMEOUT = TimeSpan.FromSeconds(100);

    public enum EnumSoapVer
    {
        Soap11,
        Soap12
    }

    /// <summary>
    /// Shared by every serialization call across threads; it is read and written only inside
    /// GetSerializer's lock.
    /// </summary>
    private static Dictionary<string, XmlSerializer> srzDict = new();

    private static XNamespace soapNs = "http://schemas.xmlsoap.org/soap/envelope/";
    private static XNamespace xsi = "http://www.w3.org/2001/XMLSchema-instance";
    private static XNamespace xsd = "http://www.w3.org/2001/XMLSchema";


    /// <summary>
    /// The xsi, xsd and soap prefixes are declared on the root so the serialized body can reuse
    /// them; when methodName is blank the serialized request sits directly in Body, otherwise it is
    /// wrapped in an element named methodName in methodNS.
    /// </summary>
    public static string GenerateSoapRequest<T>(
        T req,
        string methodNS,
        string methodName,
        bool inclXmlDecl = true)
    {
        XNamespace ns = methodNS;

        var doc = new XDocument(
            new XDeclaration("1.0", "UTF-8", "no"),
            new XElement(
                soapNs + "Envelope",
                new XAttribute(XNamespace.Xmlns + "xsi", xsi),
                new XAttribute(XNamespace.Xmlns + "xsd", xsd),
                new XAttribute(XNamespace.Xmlns + "soap", soapNs),
                new XElement(
                    soapNs + "Body",
                    (
                        solvodexExtensions.IsNullOrWhiteSpace(methodName) ?
                            // T クラスに method 名属性 (XmlRootAttribute) がついている場合もあるので
                            SerializeRequest(req, methodNS) :
                            new XElement(ns + methodName,
                                SerializeRequest(req, methodNS))
                        )
                    )
                )
            );

        // XDocument.ToString leaves out the declaration, so it is prepended by hand when
        // requested; output is unformatted and drops repeated namespace declarations.
        if (inclXmlDecl == false) return doc.ToString(SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces);
        else return doc.Declaration + doc.ToString(SaveOptions.DisableFormatting | SaveOptions.OmitDuplicateNamespaces);
    }

    /// <summary>
    /// Serializes through a writer into a temporary XDocument, then detaches the root so the caller
    /// gets a parentless element it can place in another tree; a document without a root yields
    /// null.
    /// </summary>
    public static XElement SerializeRequest<T>(T req, string methodNS)
    {

        // https://learn.microsoft.com/ja-jp/dotnet/standard/serialization/system-xml-serialization-xmlserializer
        var srz = GetSerializer<T>(methodNS);

        XDocument xDoc = new();
        using (var wr = xDoc.CreateWriter())
        {
            // srz で XML Serialize
            srz.Serialize(wr, req);
        }

        XElement outElem = xDoc.Root;
        if (outElem != null)
        {
            outElem.Remove();
        }
        return outElem;
    }

    // SOAP XML文字列 を クラス T に Deserialize (postfix で namespace 名を付加)
    public static T Deserialize<T>(string ns, string xmlStr) where T : class
    {
        // Uses the serializer cached under the same type and namespace as the request side; the
        // as-cast yields null instead of throwing if the result is not a T.
        XmlSerializer srz = GetSerializer<T>(ns);

        T retT;
        using (StringReader srLocal = new(xmlStr))
            retT = srz.Deserialize(srLocal) as T;

        return retT;
    }

    // xmlSerializer の Dictionary を管理
    private static XmlSerializer GetSerializer<T>(string ns)
    {
        // Serializers are cached per type and namespace because building an XmlSerializer with a
        // default namespace creates a new assembly each time; the dictionary is locked so that
        // concurrent first calls share one instance.
        string lsKey = string.Format("{0}_{1}", typeof(T), ns);
        lock (srzDict)
        {
            // Example: type xCore.Foo with namespace urn:a gives key "xCore.Foo_urn:a", while a
            // null namespace gives "xCore.Foo_", a separate entry.
            if ( srzDict.ContainsKey(lsKey) == false)
            {
                var srzNew = new XmlSerializer(typeof(T), ns);
                srzDict[lsKey] = srzNew;
                return srzNew;
            }
            return srzDict[lsKey];
        }
    }

    // エラーはデータ層の exception に丸投げ (TaskCanceledException はここでキャッチしてデータ層にわたす)
    //
    // SOAP XML生成
    // 
    // Example: strUtil の https://webservice.recruit.co.jp/hotpepper/reserve/v1/ 
    //  <soapenv:Envelope xmlns:soapenv="http://schemas.xmlsoap.org/soap/envelope/" ...
    //    <soapenv:Body>
    //      <api:request channelId="YOUR_CHANNEL_ID">
    //         <api:method>get</api:method>
    //      </api:request>
    //    </soapenv:Body>
    // </soapenv:Envelope>
    //
    public static async Task<TResp> ProcessSoapRequestAsync<TReq, TResp>(
        TReq req, // paramerter class
        string apiUrl,
        string methodNS,
        string respElem = null, // response XML の RootElement (respElem 未指定の場合、root の直下)
        int? timeout = null,    // sec
        string userAgent = null
        ) where TResp : class
    {
        // TReq の Xml Serialize
        XElement soapXml = SerializeRequest(req, methodNS);
        // Posts the bare serialized element without an envelope or declaration, and with no
        // SOAPAction header because soapAction is passed as null.
        return await ProcessSoapRequestAsync<TResp>(soapXml.ToString(), apiUrl, null, methodNS, respElem, timeout, userAgent).ConfigureAwait(false);
    }

    //
    // SoapVersion 指定
    //
    public static async Task<TResp> ProcessSoapRequestAsync<TReq, TResp>(
        TReq req,               // paramerter class
        string apiUrl,
        string methodNS,
        string soapAction,       // "http://service.smt.docomo.ne.jp/doNotte/createCall" etc.
        string respElem = null, // response XML の RootElement (respElem 未指定の場合、root の直下)
        int? timeout = null,    // sec
        string userAgent = null
        ) where TResp : class
    {
        // methodName is null, so the serialized request goes straight into the envelope Body, with
        // the XML declaration included by default.
        var xmlDoc = GenerateSoapRequest(req, methodNS, null);
        return await ProcessSoapRequestAsync<TResp>(xmlDoc, apiUrl, soapAction, methodNS, respElem, timeout, userAgent).ConfigureAwait(false);
    }


    //
    // エラーはデータ層の exception に丸投げ (TaskCanceledException はここでキャッチしてデータ層にわたす)
    //
    // SOAP XML生成は上位で行われており、完成済みのものを文字列で受入 (GenerateSoapRequest() 参照)
    //
    // Example: strUtil の https://webservice.recruit.co.jp/hotpepper/reserve/v1/ 
    //  <soapenv:Envelope xmlns:soapenv="http://schemas.xmlsoap.org/soap/envelope/" ...
    //    <soapenv:Body>
    //      <api:request channelId="YOUR_CHANNEL_ID">
    //         <api:method>get</api:method>
    //      </api:request>
    //    </soapenv:Body>
    // </soapenv:Envelope>
    //
    public static async Task<TResp> ProcessSoapRequestAsync<TResp>(
        string req,             // request XML (文字列)
        string apiUrl,
        string soapAction = null,       // "http://service.smt.docomo.ne.jp/doNotte/createCall" etc.
        string methodNS = null,
        string respElem = null, // response XML の RootElement (respElem 未指定の場合、root の直下)
        int? timeout = null,    // sec
        string userAgent = null
        ) where TResp : class
    {
       
        try
        {
            // Example: timeout 30 gives 30 seconds, while null, 0 or -5 fall back to DEF_TIMEOUT.
            TimeSpan theTimeout = timeout != null && timeout > 0 ? TimeSpan.FromSeconds((double)timeout) : DEF_TIMEOUT;

            var request = new System.Net.Http.HttpRequestMessage()
            {
                RequestUri = new Uri(apiUrl),
                Method = System.Net.Http.HttpMethod.Post,
                Content = new System.Net.Http.StringContent(
                    req,
                    System.Text.Encoding.UTF8,
                    "text/xml"
                    )
            };
            // Headers are cleared before Accept is set, and the content type is then replaced with
            // plain text/xml, dropping the charset parameter that StringContent adds.
            request.Headers.Clear(); 
            request.Headers.Accept.Add(new System.Net.Http.Headers.MediaTypeWithQualityHeaderValue("text/xml"));
            request.Content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("text/xml");           
            
            if(solvodexExtensions.IsNotNullOrWhiteSpace(userAgent))
            {
                // The first space-separated token becomes the product name and the rest are joined
                // without separators as its version: "Agent 2 x" gives product "Agent", version
                // "2x".
                string[] tkns = userAgent.Split(' ');
                string unTokens = "";
                if(tkns.Length > 1)
                {
                    unTokens = solvodexExtensions.Join(tkns.Skip(1), "");
                }
                request.Headers.UserAgent.Add(new System.Net.Http.Headers.ProductInfoHeaderValue(tkns.FirstOrDefault(), unTokens));
            }

            if (solvodexExtensions.IsNotNullOrWhiteSpace(soapAction))
            {
                // Expect: 100-continue is requested only together with a SOAPAction header, and
                // both are sent only when soapAction is given.
                request.Headers.ExpectContinue = true;
                request.Headers.Add("SOAPAction", soapAction);
            }

            // The computed timeout is passed to the send call, and the response is disposed by the
            // using block after it has been read.
            var srvRspns = await xWeb2.HttpSendAsync(request, theTimeout).ConfigureAwait(false);

            // Inside this block the body is parsed; a string TResp gets the selected XML text
            // unchanged, and any other type is deserialized from it with methodNS.
            using (srvRspns)
            {
                // Non-success status codes become a ResponseException carrying the reason phrase,
                // which the general catch below logs and rethrows.
                if (!srvRspns.IsSuccessStatusCode)
                {
                    throw new ResponseException(srvRspns.ReasonPhrase);
                }

                // XML 内容
                var srvXdoc = XDocument.Load(new StreamReader(await srvRspns.Content.ReadAsStreamAsync().ConfigureAwait(false)));

                // RootElemが指定されていれば、それを返却
                XElement rspElem = null;
                //
                if (solvodexExtensions.IsNotNullOrWhiteSpace(respElem))
                {
                    // Without methodNS the element name is matched with no namespace. The first
                    // matching descendant wins, and no match falls back to the whole response
                    // document.
                    if (solvodexExtensions.IsNullOrWhiteSpace(methodNS))
                        rspElem = srvXdoc.Descendants(respElem).FirstOrDefault();
                    else
                    {
                        XNamespace ns = methodNS;
                        rspElem = srvXdoc.Descendants(ns + respElem).FirstOrDefault();
                    }
                }

                // 返却するResponseの XML 化 + Deserialize root の下
                var rXmlStr = (rspElem != null) ? rspElem.ToString() : srvXdoc.ToString();
                // string ではそのまま返却
                if (typeof(TResp) == typeof(string)) return rXmlStr as TResp;
                else return Deserialize<TResp>(methodNS, rXmlStr);
            }
        }
        catch (AggregateException ex)
        {
            // Logged before rethrowing; a wrapped TaskCanceledException is thrown on its own so
            // callers can catch the cancellation or timeout directly.
            Logger.LogException_LogOnly(ex, "ProcessSoapRequestAsync");
            // AggregateException の内容が TaskCanceledException の場合、TaskCanceledException にして投げる
            if (ex.InnerException.GetType() == typeof(TaskCanceledException))
            {
                throw ex.InnerException;
            }
            else
            {
                throw;
            }
        }
        catch (Exception ex)
        {
            // Every other failure, including ResponseException and XML load errors, is logged and
            // rethrown unchanged.
            Logger.LogException_LogOnly(ex, "ProcessSoapRequestAsync");
            throw;
        }
    }
}
