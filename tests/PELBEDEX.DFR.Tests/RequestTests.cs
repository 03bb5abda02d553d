/*
 * Checks that Request holds one pending id: a second Make replaces the first, Take returns it, and
 * Take then yields None.
 */
using PELBEDEX.DFR;
using Xunit;

namespace PELBEDEX.DFR.Tests
{
    public class RequestTests
    {
        [Fact]
        public void Take_GivesTheLatestRequestAndResetsTheSlot()
        {
            var request = new Request();
            request.Make(RequestId.LoadRFAFile);
            request.Make(RequestId.LoadDWGFile);

            Assert.Equal(RequestId.LoadDWGFile, request.Take());
            Assert.Equal(RequestId.None, request.Take());
        }
    }
}
