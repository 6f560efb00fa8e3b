/*
 * Shows the user's locally stored complaints, one row per reference number, and lets the user rate
 * a complaint that has no rating yet. A rating is one to five stars plus a feedback text, posted
 * to a web service. Tapping a list row copies that complaint's reference, district code, date and
 * description into page fields, then opens either the earlier-ratings page or the rating popup.
 * Send reads those fields, so a row must be tapped before Send. The star handlers set the shared
 * rating value that Send checks, and a successful post adds a rated row to the local table and
 * reloads the list.
 */
using System;
using System.Text;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net.Http;
using System.Web;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Net;


namespace CrimeFreeLandaria
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RatingPage : ContentPage
    {
        /// <summary>
        /// Chosen star count: 0 means no star has been picked, and 1 to 5 is set by the star
        /// handlers. It is reset to 0 after a successful save.
        /// </summary>
        int rateing;
        /// <summary>
        /// These fields are set by DetailedList_ItemTapped from the tapped row and read when Send
        /// posts the feedback. They stay unset until a row is tapped.
        /// </summary>
        string Reference_No;
        string Dis_Code;
        string Complaint_Description;
        string Complaint_Post_Date;
        Database_ComplaintData database_ComplaintData;
        public RatingPage()
        {
            InitializeComponent();
            database_ComplaintData = new Database_ComplaintData();

            // An empty or null SelectedLanguage picks the English texts, and any other value picks
            // the Hindi texts. The same test chooses the language of every alert on this page.
            if (string.IsNullOrEmpty(App.SelectedLanguage))
            {
                TopLabel.Text = "Crime Free Landaria";
                enrtyforfeedback.Placeholder = "Type Your FeebBack";
                Lbl_StarDesc.Text = "* 1 For Poor and 5 For Excellent";
                Btn_Send.Text = "Send";
                Btn_Close.Text = "Close";
                LastLabel.Text = "Crime Free Landaria";
                reportinglabel.Text = "My Complaints";
            }
            else
            {
                TopLabel.Text = "अपराध मुक्त हिमाचल";
                enrtyforfeedback.Placeholder = "आपका फीडबैक टाइप करें";
                Lbl_StarDesc.Text = "* 1 बुरे के लिए और 5 उत्कृष्ट के लिए ";
                Btn_Send.Text = "भेजें";
                Btn_Close.Text = "बंद करे";
                LastLabel.Text = "अपराध मुक्त हिमाचल";
                reportinglabel.Text = "मेरी शिकायतें";
            }

            // App.ComplaintData only decides whether the list or the empty label is shown. The
            // rows themselves are read from the local table through database_ComplaintData.
            if (App.ComplaintData.Any())
            {
                Lbl_NoComplaint.IsVisible = false;
                // The query groups rows by RefrenceNo, so each complaint yields one list row. A
                // group count above one counts as rated, and count minus one is shown as the
                // number of ratings. A complaint with 3 rows reads 'Rated 2 Time' with icon
                // Viewrated_ico, while a single row reads 'Rate Now' with Rate_ico. The rating
                // comment part is added only when RatingComment is not null.
                DetailedList.ItemsSource = database_ComplaintData.GetComplaintData("select *,('Complaint Date : '||ComplaintDate||'\n'||'Complaint : '||Complaint_Desc||(case when RatingComment ISNULL then '' else '\nRating Comment : '|| RatingComment END)|| (case when count(*) > 1 then ('\nRated '|| (count(*) -1 )  || ' Time') else '\nRate Now' END))Cell, (case when count(*) > 1 then 'Viewrated_ico' else 'Rate_ico' END)FreeCell1 from ComplaintData group by RefrenceNo ORDER by RefrenceNo DESC");
            }
            else
            {
                DetailedList.IsVisible = false;
                Lbl_NoComplaint.IsVisible = true;
            }
        }

        /// <summary>
        /// Each star handler marks the first N star images selected and the rest unselected, then
        /// stores N in rateing. Tapping a lower star after a higher one lowers the rating again.
        /// </summary>
        private void One(object sender, EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starunselected";
            ratethree.Source = "Starunselected";
            ratefour.Source = "Starunselected";
            ratefive.Source = "Starunselected";
            rateing = 1;
        }
        private void Two(object sender, EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starunselected";
            ratefour.Source = "Starunselected";
            ratefive.Source = "Starunselected";
            rateing = 2;
        }
        private void Three(object sender, EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starselected";
            ratefour.Source = "Starunselected";
            ratefive.Source = "Starunselected";
            rateing = 3;
        }
        private void Four(object sender, EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starselected";
            ratefour.Source = "Starselected";
            ratefive.Source = "Starunselected";
            rateing = 4;
        }
        private void Five(object sender, EventArgs e)
        {
            rateone.Source = "Starselected";
            ratetwo.Source = "Starselected";
            ratethree.Source = "Starselected";
            ratefour.Source = "Starselected";
            ratefive.Source = "Starselected";
            rateing = 5;
        }

        private async void Sent_Btn(object sender, EventArgs e)
        {
            // The button is disabled while alerts and the post are awaited, so repeated taps don't
            // start a second submission. Each path ends by enabling it again.
            Btn_Send.IsEnabled = false;
            if (rateing == 0)
            {
                
                if(string.IsNullOrEmpty(App.SelectedLanguage))
                {
                    await DisplayAlert("Crime Free Landaria", "Please Tick on at least One Star", "Okay");
                    Btn_Send.IsEnabled = true;
                }
                else
                {
                    await DisplayAlert("अपराध मुक्त हिमाचल", "कृपया कम से कम एक स्टार पर टिक करें", "ठीक है");
                    Btn_Send.IsEnabled = true;
                }
            }
            else if (rateing <= 2)
            {
                // Ratings of 1 or 2 are sent only with a feedback text. Ratings of 3 to 5 are sent
                // with whatever the entry holds, including nothing.
                if (string.IsNullOrEmpty(enrtyforfeedback.Text))
                {
                    if (string.IsNullOrEmpty(App.SelectedLanguage))
                    {
                        await DisplayAlert("Crime Free Landaria", "Please Type Your Feedback", "Okay");
                        Btn_Send.IsEnabled = true;
                    }
                    else
                    {
                        await DisplayAlert("अपराध मुक्त हिमाचल", "कृपया फीडबैक लिखें", "ठीक है");
                        Btn_Send.IsEnabled = true;
                    }
                }
                else
                {
                    await SubmitFeedback(Reference_No, Dis_Code, rateing.ToString(), enrtyforfeedback.Text, Complaint_Description);
                }
            }
            else
            {
                await SubmitFeedback(Reference_No, Dis_Code, rateing.ToString(), enrtyforfeedback.Text, Complaint_Description);
            }
            Btn_Send.IsEnabled = true;
        }

        private void Close_Btn(object sender, EventArgs e)
        {
            // Hides the popup without clearing the chosen stars or the typed text, so reopening it
            // keeps them.
            popupDetails.IsVisible = false;
        }

        void DetailedList_ItemTapped(object sender, Xamarin.Forms.ItemTappedEventArgs e)
        {
            // The tapped row's values are copied into page fields because Send and SubmitFeedback
            // read those fields later, not the row.
            var item = e.Item as ComplaintData;
            Reference_No = item.RefrenceNo;
            Dis_Code = item.District_Code;
            Complaint_Post_Date = item.ComplaintDate;
            Complaint_Description = item.Complaint_Desc;
            // FreeCell1 comes from the list query. Any value other than Rate_ico, as for a
            // complaint already rated, opens the page of earlier ratings instead of the popup.
            if (item.FreeCell1 != "Rate_ico")
            {
                Navigation.PushAsync(new ViewMyOldRatingPage(Complaint_Post_Date, Complaint_Description, Reference_No, Dis_Code));
            }
            else
            {
                if (string.IsNullOrEmpty(App.SelectedLanguage))
                {
                    Lbl_Feedback.Text = "Rating For Complaint: " + item.Complaint_Desc;
                }
                else
                {
                    Lbl_Feedback.Text = "शिकायत के लिए रेटिंग : " + item.Complaint_Desc;
                }
                popupDetails.IsVisible = true;
            }
        }

        private async Task SubmitFeedback(string _Reference_No, string _Dis_Code, string _Rating, string _Feedback_desc, string _Complaint_Description)
        {
            // The busy indicator is shown first and hidden again on every path, including the
            // final lines after all branches.
            activity1.IsVisible = true;
            // Without internet access nothing is posted, and only the offline alert is shown.
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                try
                {
                    using HttpClient client = new HttpClient();
                    client.BaseAddress = new Uri(App.ServiceUrl + "CFH_InsertFeedback");
                    Console.WriteLine("Reference_No=" + App.EncryptText(_Reference_No) + "\nDis_Code=" + App.EncryptText(_Dis_Code) + "\nRating=" + App.EncryptText(_Rating) + "\nFeedback_desc=" + App.EncryptText(_Feedback_desc) + "\nComplaint_Description=" + App.EncryptText(_Complaint_Description.Trim()));
                    // Every value goes through App.EncryptText and then URL encoding, so
                    // characters such as &, = or + in the encrypted text are not read as form
                    // separators. Only the complaint description is trimmed first.
                    StringContent content = new StringContent("Reference_No=" + HttpUtility.UrlEncode(App.EncryptText(_Reference_No)) + "&Dis_Code=" + HttpUtility.UrlEncode(App.EncryptText(_Dis_Code)) + "&Rating=" + HttpUtility.UrlEncode(App.EncryptText(_Rating)) + "&Feedback_desc=" + HttpUtility.UrlEncode(App.EncryptText(_Feedback_desc)) + "&Complaint_Description=" + HttpUtility.UrlEncode(App.EncryptText(_Complaint_Description.Trim())),
                                            Encoding.UTF8,
                                            "application/x-www-form-urlencoded");

                    using HttpResponseMessage response = await client.PostAsync(client.BaseAddress, content);
                    string jsonString = await response.Content.ReadAsStringAsync();

                    // Success is decided by this phrase appearing anywhere in the response body.
                    // Any body without it leads to the failure alert.
                    if (jsonString.Contains("Rating/Feedback Saved Successfully"))
                    {
                        // The rating is stored as a new row with the same RefrenceNo, which raises
                        // that group's count in the list query. A complaint with one row grows to
                        // two, so after the reload it reads 'Rated 1 Time' and its icon becomes
                        // Viewrated_ico.
                        var val = new ComplaintData();
                        val.RefrenceNo = _Reference_No;
                        val.ComplaintDate = Complaint_Post_Date;
                        val.Complaint_Desc = _Complaint_Description;
                        val.District_Code = _Dis_Code;
                        val.Rating = rateing.ToString();
                        val.RatingComment = _Feedback_desc;
                        // Local time, formatted year first with a 24-hour clock.
                        val.RatingDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        database_ComplaintData.AddComplaintData(val);
                        Btn_Send.IsEnabled = true;
                        activity1.IsVisible = false;
                        if (string.IsNullOrEmpty(App.SelectedLanguage))
                        {
                            await DisplayAlert("Crime Free Landaria", "Rating/Feedback Saved Successfully", "Okay");
                        }
                        else
                        {
                            await DisplayAlert("अपराध मुक्त हिमाचल", "रेटिंग / प्रतिक्रिया सफलतापूर्वक सेव हो गई", "ठीक है");
                        }
                        // Same query as the constructor, run again so the new rating shows in the
                        // list at once.
                        DetailedList.ItemsSource = database_ComplaintData.GetComplaintData("select *,('Complaint Date : '||ComplaintDate||'\n'||'Complaint : '||Complaint_Desc||(case when RatingComment ISNULL then '' else '\nRating Comment : '|| RatingComment END)|| (case when count(*) > 1 then ('\nRated '|| (count(*) -1 )  || ' Time') else '\nRate Now' END))Cell, (case when count(*) > 1 then 'Viewrated_ico' else 'Rate_ico' END)FreeCell1 from ComplaintData group by RefrenceNo ORDER by RefrenceNo DESC");
                        popupDetails.IsVisible = false;
                        // The popup next opens for another complaint, with no stars and no feedback.
                        rateing = 0;
                        enrtyforfeedback.Text = null;
                        rateone.Source = "Starunselected";
                        ratetwo.Source = "Starunselected";
                        ratethree.Source = "Starunselected";
                        ratefour.Source = "Starunselected";
                        ratefive.Source = "Starunselected";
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
                            await DisplayAlert("अपराध मुक्त हिमाचल", "रेटिंग / फीडबैक सेव करने में विफल। \nकृपया पुन: प्रयास करें", "ठीक है");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception while posting or reading the response lands here. Its message
                    // is shown under the English title whatever the language.
                    Btn_Send.IsEnabled = true;
                    activity1.IsVisible = false;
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
                    await DisplayAlert("अपराध मुक्त हिमाचल", "ऐसा लगता है कि आप ऑफ़लाइन हैं। कृपया अपना इंटरनेट कनेक्शन जांचें", "ठीक है");
                }
            }
            // Final reset for every branch, so the indicator and the button end in the same state
            // even where a branch already reset them.
            activity1.IsVisible = false;
            Btn_Send.IsEnabled = true;
        }
    }
}
