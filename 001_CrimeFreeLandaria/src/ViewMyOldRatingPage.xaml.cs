/*
 * Shows the rating history stored on the device for one complaint and lets the user send a new 1–5
 * star rating with optional feedback. The constructor keeps the complaint's details in fields and
 * loads earlier ratings from the local ComplaintData table into the list. The star handlers set
 * the pending rating, the popup opens from a tap, and Sent_Btn checks the input before building a
 * text summary of the history. SubmitFeedback posts the encrypted form fields to the service. On a
 * success reply it saves a new local row and reloads the list with the same query the constructor
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Text;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace CrimeFreeLandaria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewMyOldRatingPage : ContentPage
    {
        Database_ComplaintData database_ComplaintData;
        /// <summary>
        /// Pending star count: 0 until a star handler runs, then 1–5. Sent_Btn treats 0 as "no star
        /// chosen".
        /// </summary>
        int rateing;
        /// <summary>
        /// Values passed to the constructor, kept here so that Sent_Btn and SubmitFeedback can send
        /// them and save them locally later.
        /// </summary>
        string Dis_Code, Complaint_Date, Complaint_Desc, RefrenceNumber;
        /// <summary>
        /// Cached rating history, newest first; Sent_Btn reads it to build the summary text sent
        /// with each new rating.
        /// </summary>
        System.Collections.Generic.List<ComplaintData> ComplaintList;
        public ViewMyOldRatingPage(string PostDate, string Description, string refrenceNo, string DistrictCode)
        {
            InitializeComponent();

            // A null or empty SelectedLanguage selects the English texts; any other value selects
            // the Hindi ones. The same check recurs for every alert on this page.
            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                TopLabel.Text = "Crime Free Landaria";
                Btn_Addfeedback.Text = "Add New Rating";
                enrtyforfeedback.Placeholder = "Type Your FeebBack";
                Lbl_StarDesc.Text = "* 1 For Poor and 5 For Excellent";
                Btn_Send.Text = "Send";
                Btn_Close.Text = "Close";
            }
            else
            {
                TopLabel.Text = "अपराध मुक्त solvilor";
                Btn_Addfeedback.Text = "नई रेटिंग जोड़ें";
                enrtyforfeedback.Placeholder = "आपका फीडबैक टाइप करें";
                Lbl_StarDesc.Text = "* 1 बुरे के लिए और 5 उत्कृष्ट के लिए ";
                Btn_Send.Text = "भेजें";
                Btn_Close.Text = "बंद करे";
            }
            Dis_Code = DistrictCode;
            Complaint_Desc = Description;
            Complaint_Date = PostDate;
            RefrenceNumber = refrenceNo;
            database_ComplaintData = new Database_ComplaintData();
            Lbl_HeaderLine.Text = "Complaint Date : " + PostDate + "\nComplaint : " + Description;
            // Cell joins "Rating Date : " and the date, adding "\nRating Comment : " and the
            // comment only when a comment exists. CellN is 'Starselected' when Rating is greater
            // than N−1. For example, Rating 3 gives Cell1–Cell3 selected and Cell4–Cell5
            // unselected. Rows with no RatingDate are left out. A null reference is matched as
            // empty, and single quotes in it are doubled inside the SQL literal.
            ComplaintList = database_ComplaintData.GetComplaintData("Select *,('Rating Date : '||RatingDate||((case when RatingComment ISNULL then '' else '\nRating Comment : '|| RatingComment END) )) Cell ,(case when CAST(Rating as INT) > 0 then 'Starselected' else 'Starunselected' END)Cell1,(case when CAST(Rating as INT) > 1 then 'Starselected' else 'Starunselected' END)Cell2,(case when CAST(Rating as INT) > 2 then  'Starselected' else 'Starunselected' END)Cell3,(case when CAST(Rating as INT) > 3 then 'Starselected' else 'Starunselected' END)Cell4,(case when CAST(Rating as INT) > 4 then 'Starselected' else 'Starunselected' END)Cell5 from ComplaintData where RefrenceNo = '" + (RefrenceNumber ?? "").Replace("'", "''") + "' and RatingDate NOTNULL order by RatingDate desc").ToList();
            DetailedList.ItemsSource = ComplaintList;
        }
        /// <summary>
        /// Each of the five star handlers lights stars 1..n, clears the rest and stores n as the
        /// pending rating.
        /// </summary>
        void One(System.Object sender, System.EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starunselected";
            ratethree.Source = "Starunselected";
            ratefour.Source = "Starunselected";
            ratefive.Source = "Starunselected";
            rateing = 1;
        }
        void Two(System.Object sender, System.EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starunselected";
            ratefour.Source = "Starunselected";
            ratefive.Source = "Starunselected";
            rateing = 2;
        }
        void Three(System.Object sender, System.EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starselected";
            ratefour.Source = "Starunselected";
            ratefive.Source = "Starunselected";
            rateing = 3;
        }
        void Four(System.Object sender, System.EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starselected";
            ratefour.Source = "Starselected";
            ratefive.Source = "Starunselected";
            rateing = 4;
        }
        void Five(System.Object sender, System.EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starselected";
            ratefour.Source = "Starselected";
            ratefive.Source = "Starselected";
            rateing = 5;
        }

        /// <summary>
        /// The button is disabled at once so repeated taps cannot start a second submission while
        /// an alert or upload is awaited.
        /// </summary>
        private async void Sent_Btn(object sender, System.EventArgs e)
        {
            Btn_Send.IsEnabled = false;
            // Neither branch below runs without at least one star.
            if (rateing == 0)
            {
                if (string.IsNullOrEmpty(App.SelectedLanguage))
                {
                    await DisplayAlert("Crime Free Landaria", "Please Tick on at least One Star", "Okay");
                    Btn_Send.IsEnabled = true;
                }
                else
                {
                    await DisplayAlert("अपराध मुक्त solvilor", "कृपया कम से कम एक स्टार पर टिक करें", "ठीक है");
                    Btn_Send.IsEnabled = true;
                }
                return;
            }
            else if (rateing <= 2)
            {
                if (string.IsNullOrEmpty(enrtyforfeedback.Text))
                {
                    if (string.IsNullOrEmpty(App.SelectedLanguage))
                    {
                        await DisplayAlert("Crime Free Landaria", "Please Type Your Feedback", "Okay");
                        Btn_Send.IsEnabled = true;
                    }
                    else
                    {
                        await DisplayAlert("अपराध मुक्त solvilor", "कृपया फीडबैक लिखें", "ठीक है");
                        Btn_Send.IsEnabled = true;
                    }
                    return;
                }
                int count = ComplaintList.Count();
                // Summary sent alongside the rating. It is the description, the complaint date and
                // the count of earlier ratings, then each earlier row's Cell text and rating. For
                // example, with two earlier ratings the text runs "Desc (Complaint Date d)  ***
                // LAST 2 RATING BY THE USER ***  Rating Date : … Rated : 4  Rating Date : … Rated
                // : 2".
                string Strcomplaintlist = Complaint_Desc + " (Complaint Date " + Complaint_Date + ")  *** LAST " + count.ToString() + " RATING BY THE USER ***";
                for (int i = 0; i < count; i++)
                {
                    Strcomplaintlist = Strcomplaintlist + "  " + ComplaintList.ElementAt(i).Cell + " Rated : " + ComplaintList.ElementAt(i).Rating;
                }
                // Newlines inside Cell, from the comment part, become double spaces so the summary
                // travels as one line.
                await SubmitFeedback(RefrenceNumber, Dis_Code, rateing.ToString(), enrtyforfeedback.Text, Strcomplaintlist.Replace("\n", "  "));
            }
            else
            {
                int count = ComplaintList.Count();
                string Strcomplaintlist = Complaint_Desc + " (Complaint Date : " + Complaint_Date + ")  *** LAST " + count.ToString() + " RATING BY THE USER *** ";
                for (int i = 0; i < count; i++)
                {
                    Strcomplaintlist = Strcomplaintlist + "  " + ComplaintList.ElementAt(i).Cell + " Rated : " + ComplaintList.ElementAt(i).Rating;
                }
                await SubmitFeedback(RefrenceNumber, Dis_Code, rateing.ToString(), enrtyforfeedback.Text, Strcomplaintlist.Replace("\n", "  "));
            }
            // Re-enables the button once SubmitFeedback has finished, whatever its outcome.
            Btn_Send.IsEnabled = true;
        }
        void Close_Btn(System.Object sender, System.EventArgs e)
        {
            // Only hides the popup; the chosen stars and typed feedback stay as they were when it
            // is opened again.
            popupDetails.IsVisible = false;
        }
        /// <summary>
        /// Shows the activity indicator, then posts only when the device reports internet access.
        /// Every branch hides the indicator and re-enables the send button, and the closing lines
        /// repeat this as a final reset.
        /// </summary>
        private async System.Threading.Tasks.Task SubmitFeedback(string _Reference_No, string _Dis_Code, string _Rating, string _Feedback_desc, string _Complaint_Description)
        {
            activity1.IsVisible = true;
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.ServiceUrl + "CFH_InsertFeedback");
                    // Each field goes through App.EncryptText first and is then URL-encoded, so
                    // the encrypted output is safe to send as a form-encoded value. The summary is
                    // trimmed before encryption.
                    var content = new StringContent("Reference_No=" + HttpUtility.UrlEncode(App.EncryptText(_Reference_No)) + "&Dis_Code=" + HttpUtility.UrlEncode(App.EncryptText(_Dis_Code)) + "&Rating=" + HttpUtility.UrlEncode(App.EncryptText(_Rating)) + "&Feedback_desc=" + HttpUtility.UrlEncode(App.EncryptText(_Feedback_desc)) + "&Complaint_Description=" + HttpUtility.UrlEncode(App.EncryptText(_Complaint_Description.Trim())), Encoding.UTF8, "application/x-www-form-urlencoded");
                    using HttpResponseMessage messge = await client.PostAsync(client.BaseAddress, content);
                    string Response = await messge.Content.ReadAsStringAsync();
                    // Success is decided only by whether the reply text contains this phrase; the
                    // HTTP status code is not checked.
                    if (Response.Contains("Rating/Feedback Saved Successfully"))
                    {
                        // The local row stores the composed summary as Complaint_Desc, not the
                        // original description. It stores the rating from the field, which here
                        // has the same value as _Rating.
                        ComplaintData complaint = new ComplaintData();
                        complaint.RefrenceNo = _Reference_No;
                        complaint.ComplaintDate = Complaint_Date;
                        complaint.Complaint_Desc = _Complaint_Description;
                        complaint.District_Code = _Dis_Code;
                        complaint.Rating = rateing.ToString();
                        complaint.RatingComment = _Feedback_desc;
                        // This timestamp format sorts correctly as plain text, so the "order by
                        // RatingDate desc" reload puts this new row first.
                        complaint.RatingDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        database_ComplaintData.AddComplaintData(complaint);
                        Btn_Send.IsEnabled = true;
                        activity1.IsVisible = false;
                        if (string.IsNullOrEmpty(App.SelectedLanguage))
                        {
                            await DisplayAlert("Crime Free Landaria", "Rating/Feedback Saved Successfully", "Okay");
                        }
                        else
                        {
                            await DisplayAlert("अपराध मुक्त solvilor", "रेटिंग / प्रतिक्रिया सफलतापूर्वक सेव हो गई", "ठीक है");
                        }
                        // Reloading here refreshes both the list on screen and the cache that the
                        // next summary is built from.
                        ComplaintList = database_ComplaintData.GetComplaintData("Select *,('Rating Date : '||RatingDate||((case when RatingComment ISNULL then '' else '\nRating Comment : '|| RatingComment END) )) Cell ,(case when CAST(Rating as INT) > 0 then 'Starselected' else 'Starunselected' END)Cell1,(case when CAST(Rating as INT) > 1 then 'Starselected' else 'Starunselected' END)Cell2,(case when CAST(Rating as INT) > 2 then  'Starselected' else 'Starunselected' END)Cell3,(case when CAST(Rating as INT) > 3 then 'Starselected' else 'Starunselected' END)Cell4,(case when CAST(Rating as INT) > 4 then 'Starselected' else 'Starunselected' END)Cell5 from ComplaintData where RefrenceNo = '" + (RefrenceNumber ?? "").Replace("'", "''") + "' and RatingDate NOTNULL order by RatingDate desc").ToList();
                        DetailedList.ItemsSource = ComplaintList;
                        // The popup closes only on success, so after a failure the user can send
                        // again without re-entering the rating.
                        popupDetails.IsVisible = false;
                    }
                    else
                    {
                        Btn_Send.IsEnabled = true;
                        activity1.IsVisible = false;
                        if (string.IsNullOrEmpty(App.SelectedLanguage))
                        {
                            await DisplayAlert("Crime Free Landaria", "Failed To Save Rating/Feedback. \nPlease Try Again", "Okay");
                        }
                        else
                        {
                            await DisplayAlert("अपराध मुक्त solvilor", "रेटिंग / फीडबैक सेव करने में विफल। \nकृपया पुन: प्रयास करें", "ठीक है");
                        }
                    }
                }
                catch (Exception ex)
                {
                    Btn_Send.IsEnabled = true;
                    activity1.IsVisible = false;
                    // Any exception from the request, reading the reply or the local save lands
                    // here. Its message is shown under the English title whatever the selected
                    // language.
                    await DisplayAlert("Crime Free Landaria", ex.Message, "OK");
                }
            }
            else
            {
                Btn_Send.IsEnabled = true;
                activity1.IsVisible = false;
                if (string.IsNullOrEmpty(App.SelectedLanguage))
                {
                    await DisplayAlert("Crime Free Landaria", "It seems that you are offline. Please check your internet connection", "Okay");
                }
                else
                {
                    await DisplayAlert("अपराध मुक्त solvilor", "ऐसा लगता है कि आप ऑफ़लाइन हैं। कृपया अपना इंटरनेट कनेक्शन जांचें", "ठीक है");
                }
            }
            activity1.IsVisible = false;
            Btn_Send.IsEnabled = true;
        }
        /// <summary>
        /// Fills the popup heading with the stored complaint description before showing the popup.
        /// </summary>
        private void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                Lbl_Feedback.Text = "Rating For Complaint: " + Complaint_Desc;
            }
            else
            {
                Lbl_Feedback.Text = "शिकायत के लिए रेटिंग : " + Complaint_Desc;
            }
            popupDetails.IsVisible = true;
        }
    }
}
