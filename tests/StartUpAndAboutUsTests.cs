/*
 * Checks what a fresh phone shows at start and what the About Us tab does. The language test
 * disposes of the phone and creates a new Phone without calling StandIns.NewPhone again. The
 * second and third phones therefore keep the first one's HOME folder and stored choice, so Hindi
 * persists across a restart until English is chosen.
 */
using StandIn;
using Xunit;

namespace CrimeFreeLandaria.Tests
{
    public class StartUpAndAboutUsTests
    {
        [Fact]
        public void StartUpShowsTheHeaderAndTheThreeTabs()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                string screen = phone.Screen();
                Assert.Contains("== Regional Security Department ==", screen);
                Assert.Contains("Tabs: [Inform] | Rating | About Us", screen);
            }
        }

        [Fact]
        public void HindiIsKeptAfterARestartUntilEnglishIsChosen()
        {
            Phone phone = StandIns.NewPhone();
            phone.Do("tab About Us");
            Assert.Contains("[English] [हिंदी]", phone.Do("tap Change language"));
            Assert.Contains("Tabs: [सुचना देना] | रेटिंग | हमारे बारे", phone.Do("answer हिंदी"));
            phone.Dispose();

            // Using new Phone() rather than StandIns.NewPhone keeps the same database folder, as a
            // restart would.
            phone = new Phone();
            Assert.Contains("== क्षेत्रीय सुरक्षा विभाग ==", phone.Screen());
            phone.Do("tab हमारे बारे");
            phone.Do("tap भाषा बदलें");
            Assert.Contains("Tabs: [Inform] | Rating | About Us", phone.Do("answer English"));
            phone.Dispose();

            // This third start shows that English was stored and not just shown.
            using (phone = new Phone())
                Assert.Contains("== Regional Security Department ==", phone.Screen());
        }

        [Fact]
        public void CallUsDialsAndOurWebsiteOpensThePortal()
        {
            using (Phone phone = StandIns.NewPhone())
            {
                phone.Do("tab About Us");
                // The test reads what the phone was asked to open rather than placing a call.
                Assert.Contains("Phone opens: tel:112", phone.Do("tap Call Us"));
                Assert.Contains("Phone opens: http://citizenportal.example:8080/citizen/allCpoLink.htm", phone.Do("tap OurWebsite"));
            }
        }
    }
}
