/*
 * Verifies GST and PAN document images and bank account details by calling an external service.
 * The service's base URL and Basic auth key are read from the AppSettings configuration section.
 * The image flow uploads each file as multipart, sends the returned `_id` values to the extraction
 * endpoints, then hands the extracted JSON to the private GSTPANVerify. That method checks the
 * validity flags, looks up the GSTIN and compares its PAN with the one read from the PAN image.
 * All JSON posts go through APIHandlerCall, which yields the raw response body or null. Results
 * are wrapped by `Utilitity.setReponse` with a Constant status code.
 */
using EsalesServiceAPI.Common;
using EsalesServiceAPI.Model;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Nancy.Json;
using Newtonsoft.Json.Linq;
using NLog;
using RestSharp;
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace EsalesServiceAPI.Controllers
{
    /// <summary>
    /// Holds no per-request state beyond the injected configuration, so each action reads its
    /// settings and builds its own helpers.
    /// </summary>
    public class DocumentVerify : Controller
    {
        /// <summary>
        /// Source of the `authKey` and `baseurl` values that every action reads from AppSettings.
        /// </summary>
        private readonly IConfiguration Configuration;
        Logger logger = LogManager.GetCurrentClassLogger();

        public DocumentVerify(IConfiguration _configuration)
        {
            Configuration = _configuration;
        }
        /// <summary>
        /// Get GST PAN details 
        /// </summary>
        [Route("api/v1/GSTPANVerify")]
        [HttpPost]

        public async Task<object> GSTPANVerify(IFormFile gstfile, IFormFile panfile)
        {
            logger.Error("Upload media");
            // This one client is shared by both uploads in this request.
            var httpClient = new HttpClient();
            Utilitity utilitity = new Utilitity();

            // The configured key is sent unchanged after the word Basic in the Authorization
            // header of every outbound call.
            string authToken = Configuration.GetSection("AppSettings")["authKey"];
            string baseURL = Configuration.GetSection("AppSettings")["baseurl"];
            string imageUploadMediaAPI = "/api/v1/public/media/image/multipart";
            string Url = baseURL + imageUploadMediaAPI;

            try
            {

                // The uploads run one after the other, GST first. A failed status or unparsable
                // body in either throws, and the catch below turns that into the generic retrieval
                // error.
                var gstJSONResult = await CallImageUploadAPI(gstfile, httpClient, authToken, Url);
                var panJSONResult = await CallImageUploadAPI(panfile, httpClient, authToken, Url);
                GSTnPAN gSTnPAN = new GSTnPAN();

                // The `_id` is the only part of the upload response used later, so a response
                // without it stops the flow before any extraction call.
                if (gstJSONResult == null || gstJSONResult["_id"] == null)
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "Invalid GST Image"));

                if (panJSONResult == null || panJSONResult["_id"] == null)
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "Invalid PAN Image"));

                string gstAPI = "/api/v1/public/xtract/gst";
                string panAPI = "/api/v1/public/xtract/pan";
                string gstverifyAPI = "/api/v1/public/corpx/gstin";
                string panAPIExtractRes = string.Empty;

                string extractgstAPI = baseURL + gstAPI;

                var gstReq = new { image = gstJSONResult["_id"].ToString() };
                // APIHandlerCall returns null when the body is null or the call throws; otherwise
                // it returns the response text, whatever its content.
                var gstDetails = APIHandlerCall(authToken, extractgstAPI, gstReq);
                gSTnPAN.gst_img_id = gstJSONResult["_id"].ToString();
                gSTnPAN.pan_img_id = panJSONResult["_id"].ToString();

                var extractpanReq = new { image = gSTnPAN.pan_img_id };
                panAPIExtractRes = APIHandlerCall(authToken, baseURL + panAPI, extractpanReq);

                // The combined check comes first so that both failures give one message; moving it
                // below the single checks would hide the both-invalid case.
                if (panAPIExtractRes == null && gstDetails == null)
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN & PAN images are invalid!"));

                if (gstDetails == null)
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN image is invalid!"));

                if (panAPIExtractRes == null)
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "PAN image is invalid!"));

                // Both extraction results are known non-null here, so the private method goes
                // straight to parsing them.
                return GSTPANVerify(gSTnPAN, authToken, baseURL, panAPI, gstverifyAPI, panAPIExtractRes, gstDetails);


            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, Constant.API_RetrievingDataError));
            }
        }

        /// <summary>
        /// Copies the whole upload into memory and posts it as form field `file` with the client's
        /// file name. It returns the JSON body as a JObject; any failure is logged and rethrown to
        /// the caller.
        /// </summary>
        private async Task<JObject> CallImageUploadAPI(IFormFile file, HttpClient httpClient, string authToken, string Url)
        {
            try
            {
                using (var multipartFormContent = new MultipartFormDataContent())
                {
                    var memoryStream = new MemoryStream();
                    file.CopyTo(memoryStream);
                    byte[] FileBytes = memoryStream.ToArray();

                    var fileContent = new ByteArrayContent(FileBytes);
                    // The content type is fixed to image/png whatever format was uploaded.
                    fileContent.Headers.ContentType = new MediaTypeHeaderValue("image/png");
                    multipartFormContent.Add(fileContent, name: "file", fileName: file.FileName);

                    var request = new HttpRequestMessage(HttpMethod.Post, Url);
                    request.Headers.Add("Authorization", "Basic " + authToken);
                    request.Content = multipartFormContent;

                    var response = await httpClient.SendAsync(request);
                    // A non-2xx status throws here, so only successful bodies reach the parse
                    // step.
                    response.EnsureSuccessStatusCode();
                    var responseAsString = await response.Content.ReadAsStringAsync();

                    return JObject.Parse(responseAsString);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Takes image ids that were already uploaded and extracts only the GST image. Passing
        /// `string.Empty` rather than null for the PAN result means the private method's null check
        /// for PAN does not fire.
        /// </summary>
        [HttpPost]
        public JsonResult GSTPANVerify_Old([FromBody] GSTnPAN _gSTnPAN)
        {
            Utilitity utilitity = new Utilitity();

            try
            {
                string authToken = Configuration.GetSection("AppSettings")["authKey"];
                string baseURL = Configuration.GetSection("AppSettings")["baseurl"];
                string gstAPI = "/api/v1/public/xtract/gst";
                string panAPI = "/api/v1/public/xtract/pan";
                string gstverifyAPI = "/api/v1/public/corpx/gstin";

                string panAPIExtractRes = string.Empty;
                string extractgstAPI = baseURL + gstAPI;

                var gstReq = new { image = _gSTnPAN.gst_img_id };
                var gstDetails = APIHandlerCall(authToken, extractgstAPI, gstReq);

                return GSTPANVerify(_gSTnPAN, authToken, baseURL, panAPI,
                    gstverifyAPI, panAPIExtractRes, gstDetails);


            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, Constant.API_RetrievingDataError));
            }
        }
        /// <summary>
        /// Runs a fixed decision chain. A null GST result gives the final GSTIN-image error, and a
        /// null PAN result gives the PAN error. Otherwise both are deserialized and checked in
        /// order: validity flags, non-empty GSTIN and PAN, the registry lookup, and finally the PAN
        /// comparison. The first failing step decides the message.
        /// </summary>
        private JsonResult GSTPANVerify(GSTnPAN _gSTnPAN,
            string authToken, string baseURL, string panAPI, string gstverifyAPI, string panDetails, string gstDetails)
        {
            Utilitity utilitity = new Utilitity();

            if (gstDetails != null)
            {
                var serializer = new JavaScriptSerializer();

                if (panDetails != null)
                {
                    GSTOCRRes gSTOCRRes = serializer.Deserialize<GSTOCRRes>(gstDetails);
                    PANOCRRes pANOCRRes = serializer.Deserialize<PANOCRRes>(panDetails);


                    // Both-invalid is tested before the single cases, so each invalid combination
                    // maps to exactly one message.
                    if (gSTOCRRes.valid == false && pANOCRRes.valid == false)
                    {
                        return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN & PAN images are invalid!"));
                    }
                    else if (gSTOCRRes.valid == false)
                    {
                        return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN image is invalid!"));
                    }
                    else if (pANOCRRes.valid == false)
                    {
                        return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "PAN image is invalid!"));
                    }
                    else if (gSTOCRRes != null && pANOCRRes != null && !string.IsNullOrEmpty(gSTOCRRes.gstin)
                        && !string.IsNullOrEmpty(pANOCRRes.pan))
                    {
                        // `wait_for_processing` is false, so the lookup is asked for an immediate
                        // answer.
                        var gstverifyReq = new { gstin = gSTOCRRes.gstin, wait_for_processing = false };
                        var gstAPIExtractRes = APIHandlerCall(authToken, baseURL + gstverifyAPI, gstverifyReq);

                        // Null only when the lookup call threw; an error body still goes on to
                        // deserialization.
                        if (gstAPIExtractRes == null)
                        {
                            return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN is invalid!"));
                        }


                        GSTDetails gSTDetails = serializer.Deserialize<GSTDetails>(gstAPIExtractRes);

                        if (gSTDetails != null)
                        {
                            // Copies the OCR GSTIN onto the lookup result, so the response carries
                            // the number that was actually queried.
                            gSTDetails.gstin = gSTOCRRes.gstin;

                            // String `==` is an exact ordinal match, so "X1" and "x1" count as not
                            // matching and take the error branch.
                            if (gSTDetails.pan == pANOCRRes.pan)
                            {
                                var pan_gst_detail = new { gst_detail = gSTDetails, pan_detail = pANOCRRes };
                                return Json(utilitity.setReponse(Constant.API_Success, pan_gst_detail, "GST and PAN verified successfully"));
                            }
                            else
                            {
                                // A mismatch still returns both records, with the error code, so
                                // the caller can show which values differ.
                                var pan_gst_detail = new { gst_detail = gSTDetails, pan_detail = pANOCRRes };

                                return Json(utilitity.setReponse(Constant.API_Error, pan_gst_detail, "GST and PAN are not matching"));
                            }

                        }
                        else
                        {
                            return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GST Verification failed"));

                        }

                    }
                    else
                    {
                        return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN & PAN verification failed!"));

                    }
                }
                else
                {
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "PAN image is invalid!"));

                }
            }
            // Reached only when the GST extraction result is null.
            return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "GSTIN Image is invalid"));

        }
        /// <summary>
        /// Checks that an account number and IFSC are present, then asks the bank endpoint to
        /// validate them.
        /// </summary>
        [Route("api/v1/ValidateBank")]
        [HttpPost]

        public JsonResult ValidateBank([FromBody] Bankrequest bankreqObj)
        {
            Utilitity utilitity = new Utilitity();
            try
            {
                string authToken = Configuration.GetSection("AppSettings")["authKey"];
                string baseURL = Configuration.GetSection("AppSettings")["baseurl"];
                string bankAPI = "/api/v1/public/finanx/acc";



                // The body is built before validation, so a null request object throws here and
                // ends in the generic error from the catch.
                var body = new
                {
                    account_no = bankreqObj.accno,
                    ifsc = bankreqObj.ifsc,
                    pennyless = true
                };

                // Account number is checked before IFSC, so when both are missing only the account
                // message is returned.
                if (string.IsNullOrEmpty(bankreqObj.accno))
                {
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "Account Number is Mandatory"));
                }
                else if (string.IsNullOrEmpty(bankreqObj.ifsc))
                {
                    return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "IFSC Code is Mandatory"));
                }
                else
                {
                    string bankDetails = APIHandlerCall(authToken, baseURL + bankAPI, body);

                    if (bankDetails != null)
                    {
                        var serializer = new JavaScriptSerializer();

                        Model.Bank bank = serializer.Deserialize<Model.Bank>(bankDetails);

                        // A parsed response with `valid` false returns `API_Success` with empty
                        // data, while a null response returns `API_Error`. Both carry the message
                        // "Invalid Bank details".
                        if (bank.valid)
                        {
                            return Json(utilitity.setReponse(Constant.API_Success, bank, "Bank details verified successfully"));
                        }
                        else
                        {
                            return Json(utilitity.setReponse(Constant.API_Success, Constant.emptyRes, "Invalid Bank details"));

                        }
                    }
                    else
                    {
                        return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, "Invalid Bank details"));

                    }

                }


            }
            catch (Exception ex)
            {
                logger.Error(ex.Message);
                return Json(utilitity.setReponse(Constant.API_Error, Constant.emptyRes, Constant.API_RetrievingDataError));
            }
        }

        /// <summary>
        /// Posts the object as JSON through a new RestClient with Basic auth and waits
        /// synchronously. It returns the raw response content. A null body returns null without
        /// sending, and any exception is logged and turned into null, so callers see only a string
        /// or null.
        /// </summary>
        private string APIHandlerCall(string authToken, string Url, object requestBody)
        {
            //RestSharp
            if (requestBody != null)
            {
                try
                {
                    var client = new RestClient(Url);

                    var request = new RestRequest();
                    request.AddJsonBody(requestBody, "application/json");
                    request.AddHeader("Authorization", "Basic " + authToken);
                    request.AddHeader("Content-Type", "application/json");

                    var response = client.Post(request);
                    // The content is returned whatever the HTTP status, so callers deserialize
                    // error bodies the same way as successful ones.
                    return response.Content;
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message);

                    return null;
                }
            }
            else
            {
                logger.Info("Request Body is null");
                return null;
            }
        }
    }
}
