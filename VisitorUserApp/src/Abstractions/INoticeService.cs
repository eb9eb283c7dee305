/*
 * Contract for notices returned as view models: by company, by branch id, a single notice by id,
 * promotion notices near a latitude and longitude, and raw image bytes downloaded from a URL.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using VisitorUserApp.ViewModel.Notice;

namespace VisitorUserApp.Abstractions
{
    public interface INoticeService
    {
        Task<List<NoticeViewModel>> GetNoticeByCompanyId();

        Task<List<NoticeViewModel>> GetNoticeByCompanyBranch(int branchId);

        Task<NoticeViewModel> GetNoticeDetail(int noticeId);
        Task<List<NoticeViewModel>> GetNearbyPromotionNotice(double lat, double lng);

        Task<byte[]> DownloadImage(string imageUrl);
    }
}
