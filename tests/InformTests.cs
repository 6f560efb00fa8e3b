using System.Text.RegularExpressions;
using StandIn;
using Xunit;

namespace CrimeFreeLandaria.Tests
{
    public class InformTests
    {
        [Fact]
        public void SendingAComplaintGivesItsReferenceAndTheRatingTabListsIt()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                int sent = StandIns.Service.Complaints.Count;
                phone.Do("pick Picker_District Eastmoor");
                Assert.Contains("ALERT Crime Free Landaria: Please Type Your Complaint", phone.Do("tap Send"));
                phone.Do("answer Okay");
                phone.Do("type Editor_Complaint Bike stolen near the market");
                phone.Do("network off");
                Assert.Contains("It seems that you are offline", phone.Do("tap Send"));
                phone.Do("answer Okay");
                // The count taken before sending shows that the offline attempt reached nothing.
                Assert.Equal(sent, StandIns.Service.Complaints.Count);

                phone.Do("network on");
                string refrenceNo = Regex.Match(phone.Do("tap Send"), @"Complaint Saved Successfully\. Reference No : (\S+)").Groups[1].Value;
                // Picking Eastmoor is sent as district code "2".
                Assert.Equal("2", StandIns.Service.Complaints[refrenceNo]["Dis_Code"]);
                Assert.Equal("Bike stolen near the market", StandIns.Service.Complaints[refrenceNo]["Complaint_Description"]);
                phone.Do("answer Okay");
                Assert.Contains("Complaint : Bike stolen near the market\nRate Now | Image: Rate_ico", phone.Do("tab Rating"));
            }
        }
    }
}
