namespace GALDELIX;

/// <summary>
/// Pressure pipe running full: the velocity and the hydraulic gradient for a given flow, from the
/// same velocity formula RCL uses, solved for the slope.
/// </summary>
public partial class NapornTruby : ContentPage
{
    public NapornTruby()
    {
        InitializeComponent();
    }

    private void OnCalculateClicked(object sender, EventArgs e)
    {
        if (double.TryParse(Entry1.Text, out var s) && double.TryParse(Entry2.Text, out var D) &&
            double.TryParse(Entry3.Text, out var Q))
        {
            // Full section: area π·D²/4 and hydraulic radius D/4, with D in m.
            var Rr = D / 1000;
            var area = Math.PI * Math.Pow(Rr, 2) / 4;
            var R = Rr / 4;

            // Flow in l/s to m³/s, divided by the area, gives the mean velocity in m/s.
            var v = Q / 1000 / area;

            var m = 2.5 * Math.Sqrt(s) - 0.13 - 0.75 * Math.Sqrt(R) * (Math.Sqrt(s) - 0.1);

            // RCL: v = 1/s · R^m · √(R·i), so i = (v·s / R^m)² / R, shown in ‰.
            var i = Math.Pow(v * s / Math.Pow(R, m), 2) / R * 1000;

            ResultLabel.Text = $"Труба диаметром {D}мм пропускает {Q}л/сек при скорости {v.ToString("N3")}м/сек и гидравлическом уклоне {i.ToString("N3")}‰";
        }
        else
        {
            DisplayAlert("Предупреждение", "В каждой строке должно быть число.", "Ok");
        }
    }
}
