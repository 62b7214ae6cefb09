/*
 * Downloads web pages over HTTP. GetPage returns the raw response stream, while GetHtml hands the
 * response to ProcessContent. ProcessContent picks an encoding from the headers, unpacks gzip or
 * deflate bodies, copies the whole body into memory and decodes it. CheckMetaCharSetAndReEncode
 * then decodes that same buffer again when a meta tag in the page names a different charset. The
 * buffer must stay open and able to rewind until that second read, so the check runs inside the
 * reader's using block.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Net;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace Jalvotia.Helper
{
   public class HttpHelper
    {
       public static Stream GetPage(string url)
       {
           var request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
           request.Method = "GET";
           // The response is not disposed here, so the caller owns the returned stream.
           WebResponse webResponse = request.GetResponse();
           return webResponse.GetResponseStream();
       }

       /// <summary>
       /// Fetches the page as text, decoded by the header's or the page's meta charset.
       /// </summary>
       public static string GetHtml(string url)
       {
           var request = WebRequest.Create(new Uri(url)) as HttpWebRequest;
           using (var response = request.GetResponse() as HttpWebResponse)
               return ProcessContent(response);
       }

       #region helper

       static string ProcessContent(HttpWebResponse response)
       {
           Encoding enc = SetEncodingFromHeader(response);

           Stream respStream = response.GetResponseStream();

           // The decompressor wraps the network stream, so the reads below receive
           // already-unpacked bytes.
           if (response.ContentEncoding.ToLower().Contains("gzip"))
               respStream = new GZipStream(respStream, CompressionMode.Decompress);
           else if (response.ContentEncoding.ToLower().Contains("deflate"))
               respStream = new DeflateStream(respStream, CompressionMode.Decompress);


           // The body is kept in memory so it can be decoded a second time if the meta charset
           // differs.
           MemoryStream ms = new MemoryStream();

           int Length = 4096;
           int size = 0;
           Byte[] buffer = new Byte[Length];
           // Reads in 4096-byte chunks until Read returns 0 at the end of the stream.
           size = respStream.Read(buffer, 0, Length);
           while (size > 0)
           {
               ms.Write(buffer, 0, size);
               size = respStream.Read(buffer, 0, Length);
           }

           respStream.Close();

           ms.Position = 0;

           string html;
           using (StreamReader sr = new StreamReader(ms, enc))
           {
               html = sr.ReadToEnd().Trim();

               // Check for meta charset, may force a new encoding and reload as well
               html = CheckMetaCharSetAndReEncode(ms, html, enc);
           }

           return html;
       }

       private static Encoding SetEncodingFromHeader(HttpWebResponse response)
       {
           // *** Default to ISO-8859-1
           Encoding enc = Encoding.GetEncoding("ISO-8859-1");

           string respCharSet = null;
           if (string.IsNullOrEmpty(response.CharacterSet))
           {
               // When the response has no CharacterSet, the charset is taken from Content-Type,
               // and quotes are trimmed, so text/html; charset="utf-8" gives utf-8.
               Match charSetMatch = Regex.Match(response.ContentType, @";\s*charset\s*=\s*(?<charset>.*)", RegexOptions.IgnoreCase);
               if (charSetMatch.Success)
               {
                   respCharSet = charSetMatch.Groups["charset"].Value.Trim(new char[] { '\'', '"' });
               }
           }
           else
           {
               respCharSet = response.CharacterSet;
           }

           if (!string.IsNullOrEmpty(respCharSet))
           {
               try
               {
                   // An unknown charset name throws ArgumentException, which is ignored, so
                   // ISO-8859-1 stays in use.
                   enc = Encoding.GetEncoding(respCharSet);
               }
               catch (ArgumentException) { }
           }

           return enc;
       }

       private static string CheckMetaCharSetAndReEncode(Stream memStream, string html, Encoding encoding)
       {
           // Matches the first meta tag that carries a charset, even across line breaks, and
           // captures letters, digits, underscores and hyphens; charset=gb2312 captures gb2312.
           Match m = new Regex(@"<meta\s+.*?charset\s*=\s*(?<charset>[A-Za-z0-9_-]+)", RegexOptions.Singleline | RegexOptions.IgnoreCase).Match(html);
           if (m.Success)
           {
               string charset = m.Groups["charset"].Value.ToLower() ?? "iso-8859-1";
               if (charset == "unicode" || charset == "utf-16")
               {
                   charset = "utf-8";
               }

               try
               {
                   Encoding metaEncoding = Encoding.GetEncoding(charset);
                   // Encoding equality compares code pages, so the body is decoded again only when
                   // the meta tag names a different encoding.
                   if (encoding != metaEncoding)
                   {
                       // The buffer was read to its end by the first decode and must be rewound.
                       memStream.Position = 0L;
                       StreamReader recodeReader = new StreamReader(memStream, metaEncoding);
                       html = recodeReader.ReadToEnd().Trim();
                       recodeReader.Close();
                   }
               }
               catch (ArgumentException) { }
           }

           return html;
       }

       #endregion
    }
}
