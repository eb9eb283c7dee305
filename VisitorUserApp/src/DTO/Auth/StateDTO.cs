using System.Collections.Generic;

namespace VisitorUserApp.DTO.Auth
{
    /// <summary>
    /// A state with the cities a delivery address can pick.
    /// </summary>
    public class StateDTO
    {
        public int StateId { get; set; }
        public string StateName { get; set; }
        public List<CityDTO> Cities { get; set; }
    }

    /// <summary>
    /// A city within a state.
    /// </summary>
    public class CityDTO
    {
        public int CityId { get; set; }
        public string CityName { get; set; }
    }
}
