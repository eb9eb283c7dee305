using System.Collections.Generic;

namespace VisitorUserApp.ViewModel.Menu
{
    /// <summary>
    /// A state to pick for a delivery address; Cities starts empty so callers can add.
    /// </summary>
    public class StateViewModel
    {
        public int StateId { get; set; }
        public string StateName { get; set; }
        public List<CityViewModel> Cities { get; set; } = new List<CityViewModel>();
    }

    /// <summary>
    /// A city within a state.
    /// </summary>
    public class CityViewModel
    {
        public int CityId { get; set; }
        public string CityName { get; set; }
    }
}
