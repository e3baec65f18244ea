/*
 * Prepares one Item for the detail screen: the title comes from its description, plus a link text
 * and a command that either opens the link in the browser or asks for the QR code page by message.
 */
using System;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using EllaBex.Models;

using EllaBex.Views;

namespace EllaBex.ViewModels
{
    public class ItemDetailViewModel : BaseViewModel
    {
        public Item Item { get; set; }
        public string Link { get; set; }
        public bool LinkNull { get; set; }

        public ItemDetailViewModel(Item item = null)
        {
			Title = item?.Description;
            Item = item;

            // LinkNull is true when the item has a non-blank link and false otherwise, including
            // for a null item; Link stays null in the false case.
            if(!string.IsNullOrWhiteSpace(Item?.Link))
            {
                LinkNull = true;
                // The value PageQRCode marks items that lead to the QR code page, so the shown
                // text is a prompt instead of the raw value.
                if (Item.Link != "PageQRCode")
                {
                    Link = Item.Link;
                }
                else
                {
                    Link = "Clique aqui para gerar o QR Code";
                }
            }
            else
            {
                LinkNull = false;
            }

        }

        public ICommand OpenBrowser
        {
            get
            {
                // A new Command is built on each read of this property.
                return new Command(async () => 
                {
                    IsBusy = true;
                    if(Item.Link != "PageQRCode")
                    {
                        await Launcher.OpenAsync(new Uri(Item.Link));
                        
                    }
                    else
                    {

                        MessagingCenter.Send(this, "GoToQrCode");

                    }

                    IsBusy = false;
                });
            }
        }
    }
}
