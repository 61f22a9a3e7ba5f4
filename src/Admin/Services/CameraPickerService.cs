/*
 * Lets the user pick one item in a modal picker dialog built over the master site, and returns
 * that item's name and id. If the dialog is cancelled or nothing is selected, it returns an empty
 * name with Guid.Empty, and callers test the id against Guid.Empty.
 */
using CustomDevelopment.Common.Wpf.CustomControls.ItemPicker.Enums;
using CustomDevelopment.Common.Wpf.CustomControls.ItemPicker.ViewModels;
using CustomDevelopment.Common.Wpf.CustomControls.ItemPicker.Views;
using System;
using System.Linq;
using System.Windows;
using VideoOS.Platform;

namespace SuspectTracking.Admin.Services
{
    internal class CameraPickerService
    {
        public static (string name, Guid id) GetCamera()
        {
            // This default is what is returned on cancel or an empty selection.
            var tupleResult = ("", Guid.Empty);
            var viewModel = new ItemPickerDialogViewModel(EnvironmentManager.Instance.MasterSite, false, true, new ItemPickerKind[1])
            {
                DialogMessagesTitle = "Fabrikam Suspect Tracking",
            };
            var view = new ItemPickerDialog
            {
                DataContext = viewModel,
                Title = "Fabrikam Suspect Tracking",
            };
            var result = view.ShowDialog();
            // ShowDialog returns a nullable bool, and both null and false count as cancel.
            if (result.HasValue && result.Value)
            {
                var selectedItem = viewModel.SelectedItems.FirstOrDefault();
                if (selectedItem != null)
                {
                    // Only the first selected item is used, and Guid.Parse throws a
                    // FormatException if its Id is not a GUID string.
                    tupleResult = (selectedItem.Name, Guid.Parse(selectedItem.Id));
                }
            }

            return tupleResult;
        }
    }
}
