/*
 * Posts an object as multipart/form-data. GetMultipartForm reflects over the request's public
 * instance fields and properties and turns each supported one into a form part.
 * SendMultipartFormAsync sends the result by POST through xWeb2 and returns the string from
 * xWeb2.HandleResponseAndDisposeAsync. File members become file parts streamed from disk, enums
 * and simple values become text parts, and members of any other type are left out. The form and
 * the file streams it holds stay open until the send has finished and the using block disposes
 * them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;

namespace xCore
{
    public static class MultipartForm
    {
        public static async Task<string> SendMultipartFormAsync(string url, object request)
        {
            // The using block spans both awaits, so the open file streams inside the form are
            // released only after the response has been handled.
            using (MultipartFormDataContent multipartForm = GetMultipartForm(request))
            {
                var response = await xWeb2.HttpSendAsync(new HttpRequestMessage() { Method = HttpMethod.Post, RequestUri = new Uri(url), Content = multipartForm }).ConfigureAwait(false);
                return await xWeb2.HandleResponseAndDisposeAsync(response).ConfigureAwait(false);
            }
        }

        private static MultipartFormDataContent GetMultipartForm(object request)
        {
            MemberInfo[] members = request.GetType().GetMembers(BindingFlags.Public | BindingFlags.Instance);
            var form = new MultipartFormDataContent();
            // Each call opens a new read-only FileStream. The part is named after the member and
            // carries the file's short name, so a FileInfo for a.pdf in any folder gives filename
            // a.pdf.
            Func<FileInfo, string, StreamContent> getFileFormContent = (fileInfo, fieldName) => new StreamContent(new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
            {
                Headers =
                {
                    ContentDisposition = new ContentDispositionHeaderValue("form-data")
                    {
                        Name = fieldName,
                        FileName = fileInfo.Name
                    }
                }
            };
            try
            {
            foreach (var item in members.Where(x => solvodexExtensions.In(x.MemberType, MemberTypes.Field, MemberTypes.Property)))
            {
                Type memberType = ReflectionExtensions.GetMemberType(item);

                if (memberType == TypeCache.FileInfo.Type)
                {
                    form.Add(getFileFormContent(ReflectionExtensions.GetMemberValueAsType<FileInfo>(item, request), ReflectionExtensions.GetMemberName(item)));
                }
                else if (ReflectionExtensions.ImplementsInterface(memberType, TypeCache.IListOfFileInfo.Type))
                {
                    // Every file in the list becomes its own part, and all of them share the same
                    // field name.
                    ReflectionExtensions.GetMemberValueAsType<IList<FileInfo>>(item, request).ToList().ForEach(x => form.Add(getFileFormContent(x, ReflectionExtensions.GetMemberName(item))));
                }
                else if (memberType.IsEnum)
                {
                    form.Add(new StringContent(ReflectionExtensions.GetMemberValueAsType<Enum>(item, request).ToString()), ReflectionExtensions.GetMemberName(item));
                }
                else if (solvodexExtensions.In(memberType, TypeCache.String.Type, TypeCache.Boolean.Type, TypeCache.Date.Type) || solvodexCore.IsNumericType(memberType))
                {
                    // The conversion to text goes through Convert.ChangeType with the current
                    // culture, so numbers and dates are written the way that culture formats them.
                    form.Add(new StringContent(ReflectionExtensions.GetMemberValueAsType<string>(item, request)), ReflectionExtensions.GetMemberName(item));
                }
            }
            }
            catch
            {
                // Disposing the form also disposes the parts already added, which closes the files
                // opened before the failure; the exception is then rethrown unchanged.
                form.Dispose();
                throw;
            }
            return form;
        }
    }
}
