namespace zalnomex.CallIt.Frontend.Presentation
{
    public static class AConvert
    {
        public static double Round(double value, int digits)
        {
            return System.Math.Round(value, digits);
        }
    }
}
