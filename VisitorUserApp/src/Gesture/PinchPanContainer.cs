using System;
using Xamarin.Forms;

namespace VisitorUserApp.Gesture
{
    /// <summary>
    /// Wraps its content so two fingers zoom it (1x to 4x, around the pinch point) and one finger
    /// moves the zoomed content, never past its edges. Back at 1x the content recentres.
    /// </summary>
    public class PinchPanContainer : ContentView
    {
        private const double MaxScale = 4;
        private double _startScale = 1;
        private double _startX;
        private double _startY;

        public PinchPanContainer()
        {
            var pinch = new PinchGestureRecognizer();
            pinch.PinchUpdated += OnPinchUpdated;
            GestureRecognizers.Add(pinch);

            var pan = new PanGestureRecognizer();
            pan.PanUpdated += OnPanUpdated;
            GestureRecognizers.Add(pan);
        }

        private void OnPinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (Content == null)
                return;
            switch (e.Status)
            {
                case GestureStatus.Started:
                    _startScale = Content.Scale;
                    Content.AnchorX = e.ScaleOrigin.X;
                    Content.AnchorY = e.ScaleOrigin.Y;
                    break;
                case GestureStatus.Running:
                    // e.Scale is the change since the last update, so it multiplies the current
                    // scale.
                    Content.Scale = Math.Max(1, Math.Min(MaxScale, Content.Scale * e.Scale));
                    ClampTranslation(Content.TranslationX, Content.TranslationY);
                    break;
                case GestureStatus.Completed:
                case GestureStatus.Canceled:
                    if (Content.Scale <= 1)
                    {
                        Content.TranslationX = 0;
                        Content.TranslationY = 0;
                    }
                    break;
            }
        }

        private void OnPanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (Content == null || Content.Scale <= 1)
                return;
            switch (e.StatusType)
            {
                case GestureStatus.Started:
                    _startX = Content.TranslationX;
                    _startY = Content.TranslationY;
                    break;
                case GestureStatus.Running:
                    ClampTranslation(_startX + e.TotalX, _startY + e.TotalY);
                    break;
            }
        }

        /// <summary>
        /// Keeps the zoomed content covering the container: it may move by at most the part that
        /// sticks out on each side.
        /// </summary>
        private void ClampTranslation(double x, double y)
        {
            var maxX = Content.Width * (Content.Scale - 1) / 2;
            var maxY = Content.Height * (Content.Scale - 1) / 2;
            Content.TranslationX = Math.Max(-maxX, Math.Min(maxX, x));
            Content.TranslationY = Math.Max(-maxY, Math.Min(maxY, y));
        }
    }
}
