/*
 * Holds authorization details for data binding. Every setter goes through SetProperty, which
 * raises PropertyChanged only when the value changes. Days left, the authorized flag and both
 * dates are kept as strings. Old_ExpirationDate sits beside ExpirationDate, so a previous and a
 * new date can be held at once.
 */
#nullable disable
namespace IXVOTRA.UI
{
    public class AuthorizationEditInfo : CommunityToolkit.Mvvm.ComponentModel.ObservableObject
    {
        private string _ExpirationLeftDays;
        public string ExpirationLeftDays { get => _ExpirationLeftDays; set => SetProperty(ref _ExpirationLeftDays, value); }
        private string _IsAuthorized;
        public string IsAuthorized { get => _IsAuthorized; set => SetProperty(ref _IsAuthorized, value); }

        private System.Windows.Media.Brush _AuthorizedColor;
        public System.Windows.Media.Brush AuthorizedColor { get => _AuthorizedColor; set => SetProperty(ref _AuthorizedColor, value); }

        private string _ExpirationDate;
        public string ExpirationDate { get => _ExpirationDate; set => SetProperty(ref _ExpirationDate, value); }

        private string _Old_ExpirationDate;
        public string Old_ExpirationDate { get => _Old_ExpirationDate; set => SetProperty(ref _Old_ExpirationDate, value); }
        private int _ID;
        public int ID { get => _ID; set => SetProperty(ref _ID, value); }
    }
}
