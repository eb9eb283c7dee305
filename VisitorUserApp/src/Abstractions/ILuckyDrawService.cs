/*
 * Contract for lucky draws: the user's entry count, a wheel spin result as an int, the user's
 * lucky draw vouchers and the event's prize list.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.DTO.LuckyDraw;

namespace VisitorUserApp.Abstractions
{
    public interface ILuckyDrawService
    {
        Task<int> GetLuckyDrawEntryCount();
        Task<int> GetWheelSpinResult();
        Task<List<LuckyDrawVoucherDTO>> GetUserLuckyDrawVoucher();
        
        Task<List<LuckyDrawProductDTO>> GetLuckyDrawEventPrizes();
    }
}
