/*
 * Final wizard page view model: it takes its model from the service's GetFinalize, hides its tab
 * item, sets title and help key, and never reports itself as validated.
 */
using LanriRen.AFW.Shared.Translation;
using LanriRen.AFW.Wpf.Translation;
using item.FenriVo.Models.InitialOperation;
using item.FenriVo.Services;

namespace item.FenriVo.Wpf.ViewModels.FunctionalAreas.InitialOperation
{
    public class FinalizeWizard : WizardPage
    {
        #region CONSTRUCTOR

        public FinalizeWizard( IServiceInterface service )
            : base( service.GetFinalize() )
        {
            IsVisibleTabItem = false;

            Title = new TranslatedString( "Title_InitializationWizardFinalized" );
            HelpResource = "InitialOperationFinalizeWizardHelp";
        }

        #endregion

        #region ÖFFENTLICHE METHODEN

        public override void ValidateData()
        {
            // Fixed to false regardless of model content.
            IsValidated = false;
        }

        #endregion
    }
}
