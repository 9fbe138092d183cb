/*
 * Holds one branch's map coordinates, title, type and icon name, all as plain settable properties.
 */
namespace FendeLor.Helpers
{
    public class BranchLocation
    {
        public double Lat { get; set; }

        public double Lng { get; set; }

        public string Title { get; set; }

        public string Type { get; set; }

        public string Icon { get; set; }
    }

}
