/*
 * Extends the task location cell with two tappable labels that open the task in the counter app or
 * the reconciler app. Initialize calls base.Initialize first, so RootGrid and HeaderSeperator
 * already exist when it reshapes them. BuildLayout likewise runs the base version first and then
 * overrides its height. Tapping a label runs a command bound from the item's Model, with the Model
 * itself passed as the command parameter.
 */
using Common.UI.CustomControls;
using Common.UI.Extensions;
using RealTime.Models.TaskLocation;
using RealTime.Resources;
using RealTime.ViewModels.TaskLocation;
using Xamarin.Forms;

namespace RealTime.Views.TaskLocation
{
    public class TaskLocationOpenAppItemCell : TaskLocationItemCell
    {
        // Labels
        private ExtendedLabel _openCounterAppLabel, _openReconcilerAppLabel;

        // gesture recognizers
        private TapGestureRecognizer _openCounterGestureRecognizer;
        private TapGestureRecognizer _openReconcilerGestureRecognizer;

        protected override void Initialize()
        {
            base.Initialize();

            // Kept as fields so SetBindings can attach commands to the recognizers already added
            // to the labels.
            _openCounterGestureRecognizer = new TapGestureRecognizer();
            // Labels
            _openCounterAppLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__openCounterAppLabel",
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = MobileResources.OpenInCounter,
                Style = AppResources.Styles.OpenAppLabelStyle,
                GestureRecognizers = { _openCounterGestureRecognizer }
            };
            _openReconcilerGestureRecognizer = new TapGestureRecognizer();
            _openReconcilerAppLabel = new ExtendedLabel
            {
                AutomationId = GetType().Name + "__openReconcilerAppLabel",
                LineBreakMode = LineBreakMode.TailTruncation,
                Text = MobileResources.OpenInReconciler,
                Style = AppResources.Styles.OpenAppLabelStyle,
                GestureRecognizers = { _openReconcilerGestureRecognizer }
            };
            // This replaces the base rows (0.5*, 0.5*, Auto) with three equal star rows, so row 2,
            // which still holds the separator, becomes a full third of the taller row height.
            RootGrid.RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition {  Height = GridLength.Star },
                    new RowDefinition {  Height = GridLength.Star },
                    new RowDefinition {  Height = GridLength.Star },
                };

            // End keeps the separator on the bottom edge of the now-tall row 2, under the app
            // labels, instead of centred in the row.
            HeaderSeperator.VerticalOptions = LayoutOptions.End;
            // Both labels go into column 1, row 2; each one's visibility is bound separately to
            // its own Model flag.
            RootGrid.Children.Add(_openCounterAppLabel, 1, 2);
            RootGrid.Children.Add(_openReconcilerAppLabel, 1, 2);
        }

        protected override void BuildLayout()
        {
            base.BuildLayout();

            // This must follow base.BuildLayout, which sets Height to NewListViewRowHeight; these
            // assignments replace it with the taller open-app height.
            RootGrid.HeightRequest = AppResources.Constants.OpenAppListViewRowHeight;
            Height = AppResources.Constants.OpenAppListViewRowHeight;
        }

        protected override void SetBindings()
        {
            base.SetBindings();

            _openCounterAppLabel.SetBinding(VisualElement.IsVisibleProperty, "Model.IsCounterAppLabelVisible");
            _openReconcilerAppLabel.SetBinding(VisualElement.IsVisibleProperty, "Model.IsReconcilerAppLabelVisible");

            // COUNTER  
            _openCounterGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "Model.OpenCounterCommand");
            // Binding the parameter to "Model" hands the TaskModel itself to OpenCounterCommand
            // when the label is tapped.
            _openCounterGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Model");

            // Reconcile
            _openReconcilerGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, "Model.OpenReconcilerCommand");
            _openReconcilerGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, "Model");
        }
    }
}
