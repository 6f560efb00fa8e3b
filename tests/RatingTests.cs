using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using StandIn;
using Xunit;

namespace CrimeFreeLandaria.Tests
{
    public class RatingTests
    {
        /// <summary>
        /// The first four stars are selected and the fifth is not; these are matched against
        /// history rows only after escaping.
        /// </summary>
        const string FourStars = "Image: Starselected | Image: Starselected | Image: Starselected | Image: Starselected | Image: Starunselected";
        const string FiveStars = "Image: Starselected | Image: Starselected | Image: Starselected | Image: Starselected | Image: Starselected";

        [Fact]
        public void TheRatingTabListsMyComplaintsNewestFirst()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                Assert.Contains("No Complaint Found From This Device", phone.Do("tab Rating"));
                StandIns.Complain(phone, "Bike stolen");
                StandIns.Complain(phone, "Window broken");
                string screen = phone.Do("tab Rating");
                Assert.DoesNotContain("No Complaint Found", screen);
                // The later complaint is Row 1, which is what shows newest first; the date must be
                // year-month-day with a time in whole seconds.
                Assert.Matches(@"Row 1: Label: Complaint Date : \d{4}-\d\d-\d\d \d\d:\d\d:\d\d\nComplaint : Window broken\nRate Now \| Image: Rate_ico", screen);
                Assert.Contains("Row 2: Label: Complaint Date : ", screen);
                Assert.Contains("Complaint : Bike stolen\nRate Now | Image: Rate_ico", screen);
            }
        }

        [Fact]
        public void RatingAComplaintChecksTheStarsFeedbackAndNetworkThenStoresIt()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                string refrenceNo = StandIns.Complain(phone, "Bike stolen");
                int ratings = StandIns.Service.Ratings.Count;
                phone.Do("tab Rating");
                Assert.Contains("Label Lbl_Feedback: Rating For Complaint: Bike stolen", phone.Do("tap Bike stolen"));
                // With no star tapped, Send only alerts, so the star check comes before the
                // feedback check.
                Assert.Contains("ALERT Crime Free Landaria: Please Tick on at least One Star", phone.Do("tap Send"));
                phone.Do("answer Okay");
                phone.Do("tap ratetwo");
                // ratetwo gives a star but no feedback, so the next check fires; tapping ratefour
                // afterwards replaces it, as the stored rating of "4" below shows.
                Assert.Contains("ALERT Crime Free Landaria: Please Type Your Feedback", phone.Do("tap Send"));
                phone.Do("answer Okay");
                phone.Do("tap ratefour");
                phone.Do("type enrtyforfeedback Quick and polite");
                phone.Do("network off");
                Assert.Contains("It seems that you are offline", phone.Do("tap Send"));
                // Dismissing the offline alert goes back to the list, where the complaint still
                // offers Rate Now.
                Assert.Contains("Rate Now", phone.Do("answer Okay"));
                Assert.Equal(ratings, StandIns.Service.Ratings.Count);

                phone.Do("network on");
                Assert.Contains("ALERT Crime Free Landaria: Rating/Feedback Saved Successfully", phone.Do("tap Send"));
                var rating = StandIns.Service.Ratings.Last();
                // The stored rating carries the complaint's reference, district code, star count,
                // feedback and complaint text, compared pairwise in this order.
                Assert.Equal(new[] { refrenceNo, "2", "4", "Quick and polite", "Bike stolen" },
                    new[] { rating["Reference_No"], rating["Dis_Code"], rating["Rating"], rating["Feedback_desc"], rating["Complaint_Description"] });
                string screen = phone.Do("answer Okay");
                Assert.DoesNotContain("Lbl_Feedback", screen);
                // After saving, the rating form is gone and the row reports one rating.
                Assert.Contains("Rated 1 Time | Image: Viewrated_ico", screen);
            }
        }

        [Fact]
        public void ARatingOfAComplaintTheServiceNeverIssuedIsNotStored()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                StandIns.Complain(phone, "Bike stolen");
                // The new service has issued no references, so the complaint stored on the phone
                // now names one it does not know.
                StandIns.RestartService();
                phone.Do("tab Rating");
                phone.Do("tap Bike stolen");
                phone.Do("tap ratefour");
                Assert.Contains("Failed To Save Rating/Feedback", phone.Do("tap Send"));
                // The failure is reported and the row stays unrated.
                Assert.Contains("Rate Now | Image: Rate_ico", phone.Do("answer Okay"));
            }
        }

        [Fact]
        public void EarlierRatingsAreListedAndANewOneIsAddedWithTheirSummary()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                StandIns.Complain(phone, "Bike stolen");
                phone.Do("tab Rating");
                phone.Do("tap Bike stolen");
                phone.Do("tap ratefour");
                phone.Do("type enrtyforfeedback Quick and polite");
                phone.Do("tap Send");
                phone.Do("answer Okay");
                string screen = phone.Do("tap Bike stolen");
                Assert.Contains("Label Lbl_HeaderLine: Complaint Date : ", screen);
                Assert.Contains("Complaint : Bike stolen", screen);
                // Tapping a rated complaint opens its history: a header with the complaint date
                // and text, then each rating's date, comment and stars.
                Assert.Matches(@"Row 1: Label: Rating Date : [-\d: ]+\nRating Comment : Quick and polite \| Image:  \| " + Escaped(FourStars), screen);

                // RatingDate has whole seconds: the new rating comes a second later.
                Thread.Sleep(1000);
                phone.Do("tap Add New Rating");
                phone.Do("tap ratefive");
                phone.Do("tap Send");
                // The second rating's stored description carries a summary of the first, headed as
                // the user's last 1 rating.
                Assert.Contains("*** LAST 1 RATING BY THE USER ***", StandIns.Service.Ratings.Last()["Complaint_Description"]);
                Assert.Equal("5", StandIns.Service.Ratings.Last()["Rating"]);
                screen = phone.Do("answer Okay");
                // The newer rating is Row 1; it was sent without feedback, so its row has no
                // comment line.
                Assert.Matches(@"Row 1: Label: Rating Date : [-\d: ]+ \| Image:  \| " + Escaped(FiveStars) + @"\nRow 2: Label: Rating Date : [-\d: ]+\nRating Comment : Quick and polite \| Image:  \| " + Escaped(FourStars), screen);
                // Back leaves the history and returns to the Rating tab.
                Assert.Contains("Tabs: Inform | [Rating] | About Us", phone.Do("back"));
            }
        }

        /// <summary>
        /// The star strings contain "|", which a pattern would otherwise read as alternation.
        /// </summary>
        static string Escaped(string text) => Regex.Escape(text);
    }
}
