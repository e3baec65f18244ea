/*
 * Drives the news feed: it syncs items from the service, reloads them from the local database, and
 * splits the newest one off as Spotlight while the rest fill Items. Refresh and spotlight taps
 * arrive as commands, and a tap is passed on by message with the spotlight item.
 */
using EllaBex.Models;

using EllaBex.Views;
using EllaBex.Services;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using System.Linq;
using System;
using System.Collections.Generic;

namespace EllaBex.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {

        ObservableCollection<Item> _items;
        public ObservableCollection<Item> Items { get 
            {
                return _items;
            }
            set 
            {
                SetProperty(ref _items, value); 
            }
        }

        Item _spotlight;
        public Item Spotlight 
        { 
            get 
            {
                return _spotlight;
            }
            set
            {
                SetProperty(ref _spotlight, value);
            }
        }

        public Command LoadItemsCommand { get; set; }
        
        public Command SpotlightTapped { get; set; }

        public int IdUltimoFeed { get; set; }


        public ItemsViewModel()
        {
            Title = "Noticias";
            Items = new ObservableCollection<Item>();
            Spotlight = new Item();

            LoadItemsCommand = new Command(() => AtualizaFeed());
            SpotlightTapped = new Command(() => OpenItemSpot());

            // The constructor starts a sync without waiting for it; the lists fill once it
            // finishes.
            AtualizaFeed();
        }

        private void OpenItemSpot()
        {
            MessagingCenter.Send<ItemsViewModel, Item>(this, "OpenSpot", Spotlight);
        }

        public void ExecuteLoadItemsCommand()
        {
            // A load requested while another is running is ignored.
            if (IsBusy)
                return;

            IsBusy = true;
            Items.Clear();
            Spotlight = new Item();

            using (var connection = new DataBaseSeltara<Item>())
            {
                var novoFeed = connection.BuscarTodos<Item>().OrderByDescending(x => x.Id);

                foreach (var item in novoFeed)
                {
                    // Items arrive in descending Id order, so IdUltimoFeed ends as the lowest Id;
                    // for Ids 9, 7, 4 it holds 4.
                    IdUltimoFeed = item.Id;
                    Items.Add(item);
                }

                if (Items.Any())
                {
                    // Replacing the collection raises PropertyChanged for Items; the highest Id
                    // then becomes Spotlight and is removed from the list, so Ids 9, 7, 4 give
                    // Spotlight 9 and Items 7, 4.
                    Items = new ObservableCollection<Item>(novoFeed.OrderByDescending(x => x.Id));

                    Spotlight = Items.First();
                    Items.Remove(Items.SingleOrDefault(x => x.Id == Spotlight.Id));
                }
            }

            IsBusy = false;
        }

        public async void AtualizaFeed()
        {
            try
            {
                var sv = new Servicos();
                await sv.SyncFeed(0);

            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            // Sync failures are only written to the console, and this local load still runs.
            ExecuteLoadItemsCommand();
        }
    }
}
