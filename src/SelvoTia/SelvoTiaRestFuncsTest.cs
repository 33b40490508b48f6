/*
 * Helpers for calling the help desk service over HTTP. They cover a plain authenticated GET that
 * prints each response line, a form-encoded POST, a raw file upload, and two service calls built
 * on them. One call verifies a registration with URL path segments and credentials; the other
 * registers a customer from form fields. GetRequest and PostRequest both read the whole response
 * body and parse it with Json.NET into SelvoTiaResultTest. PostRequestParameters builds the
 * request body for PostRequest.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using System.IO;
using Newtonsoft.Json;

namespace SelvoTia
{
    /// <summary>
    /// The error part of a service reply, with a numeric code and a text message.
    /// </summary>
    class SelvoTiaResultError
    {
        public Int32 code;
        public string message;
    }
    
    /// <summary>
    /// Json.NET fills these fields by name. Fields absent from the reply stay null.
    /// </summary>
    class SelvoTiaResultTest
    {
        public string result;
        public string type;
        public SelvoTiaResultError error;
    }

    class ___SelvoTiaRestFuncsTest
    {
        public void GetTest()
        {
            NetworkCredential myCreds = new NetworkCredential(@"<user>", @"<password>");
            WebRequest request = WebRequest.Create("http://helpdesk.example:8887/test");
            // WebRequest sends these credentials when the server asks for authentication.
            request.Credentials = myCreds;
            WebResponse response = request.GetResponse();
            Stream data = response.GetResponseStream();
            // Open the stream using a StreamReader for easy access.
            StreamReader reader = new StreamReader(data);
            // Read the content fully up to the end.
            string responseFromServer = reader.ReadLine();
            // ReadLine returns null at the end of the stream, which ends the loop.
            while (responseFromServer != null)
            {
                Console.WriteLine(responseFromServer);
                responseFromServer = reader.ReadLine();
            }
            // Clean up the streams.
            data.Close();
        }
        
        public void PostTest()
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            
            parameters.Add("name", "Jane");
            parameters.Add("surname", "Doe");
      
            SelvoTiaResultTest result = PostRequest("http://helpdesk.example:8887/svc/customer/registration", parameters);
            
            Console.WriteLine(result.result);
            // Expects the reply to carry an error object. When it doesn't, result.error is null
            // here.
            Console.WriteLine(result.error.code);
            Console.WriteLine(result.error.message);
        }
        
        public void FileUploadTest()
        {
            WebClient client = new WebClient();
            // UploadFile sends the file's bytes as the request body. The reply comes back as raw
            // bytes, which are decoded as UTF-8 below.
            client.Headers.Add("Content-Type", "binary/octet-stream");

            byte[] result = client.UploadFile("http://helpdesk.example:8887/svc/ticket/message/upload/test", "POST", @"C:\test\test.zip");
           
            string s = System.Text.Encoding.UTF8.GetString(result, 0, result.Length);
            Console.WriteLine(s);
        }
        
        private SelvoTiaResultTest GetRequest(string request, NetworkCredential credentials)
        {
            WebRequest requestPost = WebRequest.Create(request);
            
            requestPost.Method = "GET";

            requestPost.Credentials = credentials;

            string jsonResponse;

            // GetResponse throws WebException for error status codes, so only successful replies
            // reach the parser.
            using (WebResponse response = requestPost.GetResponse())
            {
                Stream dataStream = response.GetResponseStream();
                
                StreamReader reader = new StreamReader(dataStream);
                
                jsonResponse = reader.ReadToEnd();
            }
            
            SelvoTiaResultTest result = JsonConvert.DeserializeObject<SelvoTiaResultTest>(jsonResponse);
            
            return result;
        }

        private SelvoTiaResultTest PostRequest(string request, Dictionary<string, string> parameters)
        {
            string parametersPostRequest = PostRequestParameters(parameters);
            
            byte[] byteArray = Encoding.UTF8.GetBytes(parametersPostRequest);

            WebRequest requestPost = WebRequest.Create(request);
            
            requestPost.Method = "POST";
            
            requestPost.ContentType = "application/x-www-form-urlencoded";
            
            // ContentLength is set from the encoded byte count, not the string length, and must be
            // set before the body is written.
            requestPost.ContentLength = byteArray.Length;
            
            using (Stream dataStream = requestPost.GetRequestStream())
            {
                dataStream.Write(byteArray, 0, byteArray.Length);
            }
            
            string jsonResponse;
            
            using (WebResponse response = requestPost.GetResponse())
            {
                Stream dataStream = response.GetResponseStream();
                
                StreamReader reader = new StreamReader(dataStream);
                
                jsonResponse = reader.ReadToEnd();
            }
            
            SelvoTiaResultTest result = JsonConvert.DeserializeObject<SelvoTiaResultTest>(jsonResponse);
            
            return result;
        }

        /// <summary>
        /// Joins the entries as key=value pairs with "&amp;" between them but not after the last.
        /// For example, name "Jane" and surname "Doe" give "name=Jane&amp;surname=Doe", and an
        /// empty dictionary gives "". Only values are percent-escaped, so a space becomes %20. A
        /// null value makes EscapeDataString throw.
        /// </summary>
        private string PostRequestParameters(Dictionary<string, string> parameters)
        {
            StringBuilder str = new StringBuilder();
            
            int i = 0;
            
            foreach (var parameter in parameters)
            {
                str.AppendFormat("{0}={1}", parameter.Key, Uri.EscapeDataString(parameter.Value));
                
                if (i != parameters.Count - 1) str.Append("&");
                
                i++;
            }
            
            return str.ToString();
        }
        
        public SelvoTiaResultTest IsCustomerRegistred(string haspCode, string email, string password, string lang)
        {
            // Each segment is escaped, so a "/" in the email becomes %2F and can't split the path.
            // The password travels only in the credentials.
            string request = String.Format("http://helpdesk.example:8887/svc/customer/registration/verify/{0}/{1}/{2}", Uri.EscapeDataString(haspCode),
                                           Uri.EscapeDataString(email),
                                           Uri.EscapeDataString(lang));
            return GetRequest(request, new NetworkCredential(email, password));
        }
        
        public SelvoTiaResultTest RegisterCustomer(string firstName, string lastName, string haspCode, string company, string password,
                                     string email, string emailCC, string phone, string fax, string mobile,
                                     string address, string city, string zip, string country, string lang, string productKeyId)
        {
            string request = "http://helpdesk.example:8887/svc/customer/registration";
            
            // The order of fields doesn't matter to a form body. A null in any argument makes the
            // request fail while the body is being built.
            Dictionary<string, string> parameters = new Dictionary<string, string>();
      
            parameters.Add("first_name", firstName);
            parameters.Add("last_name", lastName);
            parameters.Add("hasp_code", haspCode);
            parameters.Add("company", company);
            parameters.Add("password", password);
            parameters.Add("product_key_id", productKeyId);
            parameters.Add("email", email);
            parameters.Add("emailCC", emailCC);
            parameters.Add("phone", phone);
            parameters.Add("fax", fax);
            parameters.Add("mobile", mobile);
            parameters.Add("address", address);
            parameters.Add("city", city);
            parameters.Add("zip", zip);
            parameters.Add("country", country);
            parameters.Add("lang", lang);
          
            return PostRequest(request, parameters);
        }
    }
}
