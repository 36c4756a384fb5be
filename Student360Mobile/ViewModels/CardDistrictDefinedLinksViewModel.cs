/*
 * Supplies an enabled flag, a card color and the district links shown on a links card, keeping
 * only portals marked as My Links tiles. OpenUrl takes a URL string from the view and, when the
 * card is enabled, asks the device to open it through the Xamarin.Essentials Launcher.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Student360Mobile.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Student360Mobile.ViewModels
{
    internal class CardDistrictDefinedLinksViewModel : INotifyPropertyChanged
    {
        StudentSummaryCard card;
        bool isEnabled;
        List<AssignedPortal> links;
        bool hasLinks;
        Color color;
        public bool HasLinks
        {
            get { return hasLinks; }
            set
            {
                hasLinks = value;
                OnPropertyChanged(nameof(HasLinks));
            }
        }
        
        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                isEnabled = value;
                OnPropertyChanged(nameof(IsEnabled));
            }
        }
        public List<AssignedPortal> Links
        {
            get { return links; }
            set
            {
                links = value;
                OnPropertyChanged(nameof(Links));
            }
        }
        public ICommand OpenUrl { get; protected set; }
        public Color Color
        {
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged(nameof(Color));
            }
        }
        public CardDistrictDefinedLinksViewModel() { }
        public CardDistrictDefinedLinksViewModel(List<AssignedPortal> linkParam, StudentSummaryCard cardParam)
        {
            try
            {
                card = cardParam;
                // Filtering happens once, here. A null link list throws and ends the constructor
                // in the catch block, where the message is saved through SisService.
                Links = linkParam.Where(p => p.IsMyLinksTile).ToList();
                IsEnabled = !card.Disabled;
                HasLinks = Links.Count > 0;
                // A failure while picking the color falls back to gray without aborting the rest
                // of the constructor.
                try
                {
                    Color = IsEnabled ? Color.FromHex("#3F51B5") : Color.Gray;
                }
                catch
                {
                    Color = Color.Gray;
                }
                // The async lambda makes the command fire-and-forget; errors from opening the link
                // are caught inside GoToUri.
                OpenUrl = new Command<string>(async uri =>
                {
                    if (IsEnabled)
                    {
                        await GoToUri(uri);
                    }
                });
            }
            catch(Exception ex)
            {
                Globals.SisService.SaveErrorToDB("CardDistrictDefinedLinksViewModel", ex.Message);
            }
        }

        /// <summary>
        /// The Uri constructor throws for a null or badly formed string. That exception, and any
        /// from the launcher, is only written to the debug trace, so a bad link has no visible
        /// effect.
        /// </summary>
        async Task GoToUri(string uri)
        {
            Utilities.DebugTrace($"Opening {uri}");
            try
            {
                await Launcher.TryOpenAsync(new Uri(uri));
            }
            catch(Exception ex)
            {
                Utilities.DebugTrace(ex.Message);
            }
        }
        public new event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
