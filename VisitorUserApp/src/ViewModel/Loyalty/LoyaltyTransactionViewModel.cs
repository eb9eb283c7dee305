/*
 * Turns one loyalty transaction's signed point amount into display text and a color, alongside its
 * description and time.
 */
using System;
using VisitorUserApp.DTO.Loyalty;

namespace VisitorUserApp.ViewModel.Loyalty
{
    public class LoyaltyTransactionViewModel
    {
        public string Desc { get; set; }
        public decimal Point { get; set; }
        public DateTime Time { get; set; }

        public string PointColor
        {
            get
            {
                // Zero counts with the gains, so it gets the first color and a plus sign.
                if (Point >= 0)
                    return "#54A400";
                else return "#C41D41";

            }
        }

        public string DisplayPoint
        {
            get
            {
                // The value is rounded to a whole number, and the sign is written separately with
                // a space: 12.6 gives "+ 13", and -5 formats as "-5", loses its minus and becomes
                // "- 5".
                if (Point >= 0)
                    return "+ " + string.Format("{0:0}", Point);
                else return "- " + string.Format("{0:0}", Point).Replace("-", "");

            }
        }


        public LoyaltyTransactionViewModel()
        {
        }
    }
}
