/*
 * Shows a preview image for the chosen birthday card and holds the card recipients, raising change
 * notifications so a window can bind to them. Setting SelectedCard loads a PNG named after the
 * card from a folder beside the running assembly into CardPicture.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using ChildCheckIn.Models;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    internal class BirthdayReminderViewModel : BindableClassBase
    {
        private BitmapImage _cardPicture;
        private List<CardModel> _recipientList;
        private string _selectedCard;

        public BitmapImage CardPicture
        {
            get { return _cardPicture; }
            set
            {
                _cardPicture = value;
                OnPropertyChanged("CardPicture");
            }
        }
        
        public List<CardModel> RecipientList
        {
            get { return _recipientList; }
            set
            {
                _recipientList = value;
                OnPropertyChanged("RecipientList");
            }
        }
        
        public string SelectedCard
        {
            get { return _selectedCard; }
            set
            {
                _selectedCard = value;
                OnPropertyChanged("SelectedCard");
                // Runs on every assignment, even one repeating the current value, so CardPicture
                // follows SelectedCard.
                RefreshCardPreview();
            }
        }
        
        public Window View { get; set; }

        private void RefreshCardPreview()
        {
            var programFolder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Example: SelectedCard "Balloons" gives <assembly
            // folder>\BirthdayCardImages\Balloons.png; a null card gives a file named ".png".
            var path = programFolder + "\\BirthdayCardImages\\" + SelectedCard + ".png";
            // A missing file leaves the previous CardPicture in place rather than clearing it.
            if (!File.Exists(path))
                return;

            CardPicture = new BitmapImage(new Uri(path, UriKind.Absolute));
        }
    }
}
