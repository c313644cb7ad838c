/*
 * Builds a table of flow and velocity in a part-filled round pipe for one diameter, slope and
 * roughness, then reports the fill and speed at which a given flow would pass. When the calculate
 * button is clicked, the four entries are parsed. Each of twenty fill ratios, 0.05 to 1.00, is
 * turned into a flow area, a wetted perimeter, a velocity and a flow. These rows are rebuilt as
 * framed cells in the grid below its header row. The flow at fill 0.95 then decides the outcome,
 * and each new message is placed above the earlier ones.
 */
namespace GALDELIX;

public partial class RCL : ContentPage
{
    public RCL()
    {
        InitializeComponent();

        // An empty text means no result has been shown yet; the click handler checks this to
        // decide whether to prepend.
        ResultLabel.Text = string.Empty;
    }

    private void OnCalculateClicked(object sender, EventArgs e)
    {
        // Only the first entry gets a second try: if it fails to parse in the current culture, its
        // dots become commas so that a comma-decimal culture can read it.
        if (!double.TryParse(Entry1.Text, out _))
        {
            Entry1.Text = Entry1.Text.Replace(".", ",");
        }

        if (double.TryParse(Entry1.Text, out var s) && double.TryParse(Entry2.Text, out var D) &&
            double.TryParse(Entry3.Text, out var i) && double.TryParse(Entry4.Text, out var Q))
        {
            // Children 0 to 2, the header cells in row 0, stay; every cell from an earlier run is
            // removed.
            for (var i1 = DataGrid.Children.Count - 1; i1 > 2; i1--)
            {
                DataGrid.Children.RemoveAt(i1);
            }

            var Values = new List<Tuple<double, double, double>>();

            for (var j = 1; j <= 20; j++)
            {
                var d = 0.05 * j;

                // Central angle of the wetted segment in radians for relative depth d; for d = 0.5
                // it is 2·acos(0) = π, a half-full pipe.
                var alfa = Math.Acos(1 - d * 2) * 2;

                var gradAlfa = alfa * 180 / Math.PI;

                var nAlfa = (360 - gradAlfa) * Math.PI / 180;

                // D is in millimetres, so Rr is the diameter in metres and h is the radius.
                var Rr = D / 1000L;
                var h = Rr / 2;

                // SctW is the wetted arc, angle times radius; RctW is the segment area, sector
                // minus triangle, since sin(2π − α) = −sin α; at d = 0.5 the area is πh²/2.
                var SctW = 0.5 * alfa * Rr;
                var RctW = Math.PI * Math.Pow(h, 2) * gradAlfa / 360 + 0.5 * Math.Pow(h, 2) * Math.Sin(nAlfa);

                // The slope is entered per mille, so 5 becomes 0.005.
                var n = i / 1000L;

                // Exponent m depends on s and on the hydraulic radius RctW/SctW; C is then the
                // velocity in m/s, printed as the speed.
                var m = 2.5 * Math.Sqrt(s) - 0.13 - 0.75 * Math.Sqrt(RctW / SctW) * (Math.Sqrt(s) - 0.1);

                var C = 1 / s * Math.Pow(RctW / SctW, m) * Math.Sqrt(RctW / SctW * n);

                // Area in m² times velocity gives m³/s, and ×1000 gives litres per second.
                var q = RctW * C * 1000;

                // This keeps about four significant digits: 123.456 becomes 123.5, and 0.012345
                // becomes 0.0123.
                if (q >= 1000)
                {
                    q = Math.Round(q, 0);
                }
                else if (q >= 100)
                {
                    q = Math.Round(q, 1);
                }
                else if (q >= 10)
                {
                    q = Math.Round(q, 2);
                }
                else if (q >= 1)
                {
                    q = Math.Round(q, 3);
                }
                else
                {
                    q = Math.Round(q, 4);
                }

                Values.Add(new Tuple<double, double, double>(d, q, C));

            }

            // Row 0 stays for the header; each tuple gets an auto-height row from 1 to 20, with
            // fill, flow and velocity in columns 0 to 2.
            DataGrid.RowDefinitions.Clear();
            DataGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var id = 1;

            foreach (var item in Values)
            {
                DataGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var label1 = new Label { Text = item.Item1.ToString("N2") };
                label1.HorizontalOptions = LayoutOptions.Center;
                label1.VerticalOptions = LayoutOptions.Center;
                var frame1 = new Frame { Content = label1, BorderColor = Colors.Blue, CornerRadius = 5, Padding = 0 };
                Grid.SetRow(frame1, id);
                Grid.SetColumn(frame1, 0);
                DataGrid.Children.Add(frame1);

                var label2 = new Label { Text = item.Item2.ToString() };
                label2.HorizontalOptions = LayoutOptions.Center;
                label2.VerticalOptions = LayoutOptions.Center;
                var frame2 = new Frame { Content = label2, BorderColor = Colors.Blue, CornerRadius = 5, Padding = 0 };
                Grid.SetRow(frame2, id);
                Grid.SetColumn(frame2, 1);
                DataGrid.Children.Add(frame2);

                var label3 = new Label { Text = item.Item3.ToString("N2") };
                label3.HorizontalOptions = LayoutOptions.Center;
                label3.VerticalOptions = LayoutOptions.Center;
                var frame3 = new Frame { Content = label3, BorderColor = Colors.Blue, CornerRadius = 5, Padding = 0 };
                Grid.SetRow(frame3, id);
                Grid.SetColumn(frame3, 2);
                DataGrid.Children.Add(frame3);

                id++;
            }

            // Index Count − 2 is the row for j = 19, fill 0.95, which serves as the capacity limit
            // instead of the full-pipe row.
            var q1 = Values[Values.Count - 2].Item2;

            if (Q > q1)
            {
                if (ResultLabel.Text == string.Empty)
                {
                    ResultLabel.Text = $"{Q} больше, чем пропускает труба диаметром {D} мм при наполнении 0.95 пропускает {q1} с уклоном {i}‰";
                }
                else
                {
                    ResultLabel.Text = $"{Q} больше, чем пропускает труба диаметром {D} мм при наполнении 0.95 пропускает {q1} с уклоном {i}‰\n\n" + ResultLabel.Text;
                }
            }
            else if (Q < q1)
            {
                var d1n = 0.0;
                var v1n = 0.0;

                for (int j = 0; j < Values.Count - 1; j++)
                {
                    var qc = Values[j].Item2;
                    var dc = Values[j].Item1;
                    var vc = Values[j].Item3;

                    var qcn = Values[j + 1].Item2;
                    var dcn = Values[j + 1].Item1;
                    var vcn = Values[j + 1].Item3;

                    // This takes the first neighbouring pair whose flows bracket Q and
                    // interpolates fill and velocity linearly; a Q halfway between the 0.40 and
                    // 0.45 rows gives 0.425. Below the 0.05 row no pair matches, and both values
                    // stay 0.
                    if (Q >= qc && Q <= qcn)
                    {
                        d1n = dc + (Q - qc) * (dcn - dc) / (qcn - qc);
                        v1n = vc + (Q - qc) * (vcn - vc) / (qcn - qc);
                        break;
                    }
                }

                if (ResultLabel.Text == string.Empty)
                {
                    // Q * 3.6 converts litres per second to cubic metres per hour.
                    ResultLabel.Text = $"Труба диаметром {D}мм с уклоном {i}‰ пропустит {Q}л/сек или ({Q * 3.6}м3/час) с наполнением {d1n.ToString("N4")}, при скорости {v1n.ToString("N4")}м/сек";
                }
                else
                {
                    ResultLabel.Text = $"Труба диаметром {D}мм с уклоном {i}‰ пропустит {Q}л/сек или ({Q * 3.6}м3/час) с наполнением {d1n.ToString("N4")}, при скорости {v1n.ToString("N4")}м/сек\n\n" + ResultLabel.Text;
                }
            }
            else
            {
                // Exact equality only raises an alert and leaves ResultLabel unchanged.
                DisplayAlert("Предупреждение", $"{Q} равно {q1}", "Ok");
            }
        }
        else
        {
            // Reached when any entry still fails to parse; the grid and ResultLabel keep their
            // earlier content.
            DisplayAlert("Предупреждение", "В каждой строке должно быть число. Так же проверьте шероховатость введенную по умолчанию.", "Ok");
        }
    }
}
