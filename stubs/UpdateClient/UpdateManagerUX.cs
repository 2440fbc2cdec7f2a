// Stand-in for the update-service client API's update UI for one application. The installer only
// creates it; the stand-in shows nothing.
namespace Intuit.Jalrato.Esd.WinClient.Api.Updates
{
    public class UpdateManagerUX
    {
        private readonly string mApplicationId;

        public UpdateManagerUX(string applicationId)
        {
            mApplicationId = applicationId;
        }
    }
}
