namespace VisitorUserApp.ViewModel.Notification
{
    /// <summary>
    /// Each type will refresh its respective app controls
    /// </summary>
    public enum NotificationRefreshTypeEnum
    {
        /// <summary>
        /// Others is zero, so an unset value refreshes nothing specific.
        /// </summary>
        AppointmentRefresh = 1,
        VisitorArrived = 2,
        HostRefresh = 3,
        AnnouncementRefresh = 4,
        Broadcast = 5,
        Loyalty = 6,
        UserUpdateOrder = 7,
        Others = 0
    }
}
