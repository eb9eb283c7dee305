namespace VisitorUserApp.ViewModel.Notification
{
    /// <summary>
    /// Remarks: for the messages, item 2 and above indicates guest type app (kiosk). 
    /// This needs to be brought into the code so that when user suppose their notification is blank 
    /// and there is that type of notification, suggest to them to refresh the notification LIST
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// Values fixed, so don't renumber.
        /// </summary>
        Event = 1,
        Appointment = 2,
        ReviewAppointmentRequest = 3,
        Announcement = 4,
        Broadcast = 5,
        LoyaltyTransaction = 6,
        BranchVoucher = 7,
        /// <summary>
        /// Staff notification when a covid ticket is created
        /// </summary>
        CovidTicket = 8,
        /// <summary>
        /// User notification when at the end of lucky draw event; winners will be selected and user will receive a notification if selected
        /// </summary>
        LuckyDrawEntry = 9,
    }
}
