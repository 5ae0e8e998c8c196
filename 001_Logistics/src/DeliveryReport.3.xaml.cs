using Newtonsoft.Json;
using Plugin.Clipboard;
using Plugin.Connectivity;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Logistics.Models.Shared;
using static Logistics.Models.Shared.LogisticsForms;
using static Logistics.Helpers.General;
using static Logistics.Models.Network;
using static Logistics.Helpers.Data;
using static Logistics.Helpers.Device;
using static Logistics.Models.Timer;
using Application = Xamarin.Forms.Application;
using Constants = Logistics.Models.Shared.Constants;

namespace Logistics
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeliveryReport : TabbedPage
    {
        /// <summary>
        /// Builds the ViewCell template for one shipment row, with fifteen bound labels laid out in
        /// proportional columns.
        /// </summary>
        private static ViewCell CreateDeliveryRowCell()
        {
            var cell = new ViewCell();
            // Each cell gets its own name scope, so the four named labels resolve per row rather
            // than clashing across rows.
            var nameScope = new Xamarin.Forms.Internals.NameScope();
            Xamarin.Forms.Internals.NameScope.SetNameScope(cell, nameScope);

            var grid = new Grid();
            // Fifteen star widths, one per report column in display order; the total is 38, so the
            // consignee column (5) takes 5/38 of the row width. Adding a column here needs a
            // matching CreateReportLabel index.
            foreach (var width in new[] { 3, 3, 5, 3, 2, 1, 2, 2, 2, 3, 3, 1, 2, 3, 3 })
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width, GridUnitType.Star) });

            var lblDest = CreateReportLabel("Destination", 3);
            var lblmode = CreateReportLabel("Mode", 4);
            var lblDrsDate = CreateReportLabel("DRSDate", 9);
            var lblDeliveryDate = CreateReportLabel("DelvDate", 10);

            // Only these four labels are registered by name, so they are the only ones that can be
            // looked up later through the cell's name scope.
            RegisterReportLabel(nameScope, "lblDest", lblDest);
            RegisterReportLabel(nameScope, "lblmode", lblmode);
            RegisterReportLabel(nameScope, "lblDrsDate", lblDrsDate);
            RegisterReportLabel(nameScope, "lblDeliveryDate", lblDeliveryDate);

            grid.Children.Add(CreateReportLabel("AWBNumber", 0));
            grid.Children.Add(CreateReportLabel("BookDate", 1));
            grid.Children.Add(CreateReportLabel("Consignee", 2));
            grid.Children.Add(lblDest);
            grid.Children.Add(lblmode);
            grid.Children.Add(CreateReportLabel("Qty", 5));
            grid.Children.Add(CreateReportLabel("ActualWt", 6));
            grid.Children.Add(CreateReportLabel("Volwt", 7));
            grid.Children.Add(CreateReportLabel("Amount", 8));
            grid.Children.Add(lblDrsDate);
            grid.Children.Add(lblDeliveryDate);
            grid.Children.Add(CreateReportLabel("Sign", 11));
            grid.Children.Add(CreateReportLabel("Stamp", 12));
            grid.Children.Add(CreateReportLabel("RecvName", 13));
            grid.Children.Add(CreateReportLabel("Remark", 14));

            cell.View = grid;
            return cell;
        }

        private static void RegisterReportLabel(Xamarin.Forms.Internals.NameScope nameScope, string name, Label label)
        {
            ((Xamarin.Forms.Internals.INameScope)nameScope).RegisterName(name, label);
            // A StyleId that is already set is kept; otherwise the registered name is used as the
            // StyleId.
            if (label.StyleId == null)
                label.StyleId = name;
        }

        private static Label CreateReportLabel(string path, int column)
        {
            var label = new Label
            {
                TextColor = Color.FromHex("#2E328D"),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                FontSize = Xamarin.Forms.Device.GetNamedSize(NamedSize.Small, typeof(Label))
            };
            // Binds to the row item's property named by path, so each path must match a member of
            // the bound item.
            label.SetBinding(Label.TextProperty, path);
            Grid.SetColumn(label, column);
            return label;
        }
    }
}
