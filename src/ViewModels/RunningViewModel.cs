/*
 * Drives two looping image carousels, each stepping through a list of image file names, for a view
 * titled "Corrida". Each carousel keeps its current file name in a string property that is set
 * through SetProperty. Four commands move that name backward or forward through its list and wrap
 * around at both ends. The step methods find the current position by searching the list for an
 * entry that contains the current name, so each current value must stay one of its list's entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace EllaBex.ViewModels
{
    public class RunningViewModel : BaseViewModel
    {
        /// <summary>
        /// Filled once in the constructor; the step methods rely on each list being non-empty with
        /// distinct entries.
        /// </summary>
        public List<string> ListaPatrocinadores;
        public List<string> ListaApoiadores;

        private ICommand _PreviousPatrocinador;
        public ICommand PreviousPatrocinador
        {
            get { return _PreviousPatrocinador; }
            set { SetProperty(ref _PreviousPatrocinador, value); }
        }

        private ICommand _NextPatrocinador;
        public ICommand NextPatrocinador
        {
            get { return _NextPatrocinador; }
            set { SetProperty(ref _NextPatrocinador, value); }
        }

        private ICommand _PreviousApoiador;
        public ICommand PreviousApoiador
        {
            get { return _PreviousApoiador; }
            set { SetProperty(ref _PreviousApoiador, value); }
        }

        private ICommand _NextApoiador;
        public ICommand NextApoiador
        {
            get { return _NextApoiador; }
            set { SetProperty(ref _NextApoiador, value); }
        }

        private string _Patrocinadores;
        public string Patrocinadores
        {
            get { return _Patrocinadores; }
            set { SetProperty(ref _Patrocinadores, value); }
        }

        private string _Apoiadores;
        public string Apoiadores
        {
            get { return _Apoiadores; }
            set { SetProperty(ref _Apoiadores, value); }
        }

        public RunningViewModel()
        {
            Title = "Corrida";

            ListaPatrocinadores = new List<string>
            {
                "patrocinador_ls.png",
                "patrocinador_r80.png",
                "patrocinador_alaok.png",
                "patrocinador_cepec.png",
                "patrocinador_uniao.png"
            };

            ListaApoiadores = new List<string>
            {
                "apoiadores_fel.png",
                "apoiadores_sanepar.png"
            };

            // Both carousels start on their first entry, which needs both lists to be non-empty.
            Patrocinadores = ListaPatrocinadores[0];
            Apoiadores = ListaApoiadores[0];

            // Commands are stored straight into the backing fields, bypassing the property
            // setters.
            _PreviousPatrocinador = new Command(PatrocinadorAnterior);
            _NextPatrocinador = new Command(PatrocinadorProximo);

            _PreviousApoiador = new Command(ApoiadorAnterior);
            _NextApoiador = new Command(ApoiadorProximo);
        }

        private void PatrocinadorAnterior(object obj)
        {
            int ElementoAtual = ListaPatrocinadores.FindIndex(x => x.Contains(Patrocinadores));
            // Wraps backward: at index 0 it jumps to Count - 1, so with five entries, stepping
            // back from the first shows the fifth.
            Patrocinadores = (ElementoAtual != 0 ? ListaPatrocinadores[ElementoAtual - 1] : ListaPatrocinadores[ListaPatrocinadores.Count - 1]);
        }

        private void PatrocinadorProximo(object obj)
        {
            int ElementoAtual = ListaPatrocinadores.FindIndex(x => x.Contains(Patrocinadores));
            // Wraps forward: with five entries, index 4 gives 4 + 1 == Count, so it returns to
            // index 0; if no entry contains the current name, FindIndex yields -1 and this also
            // lands on index 0.
            Patrocinadores = ((ElementoAtual + 1) != ListaPatrocinadores.Count ? ListaPatrocinadores[ElementoAtual + 1] : ListaPatrocinadores[0]);
        }



        private void ApoiadorAnterior(object obj)
        {
            
            int ElementoAtual = ListaApoiadores.FindIndex(x => x.Contains(Apoiadores));
            // Same backward wrap as the other carousel; with two entries, stepping back from index
            // 0 gives index 1.
            Apoiadores = (ElementoAtual != 0 ?  ListaApoiadores[ElementoAtual - 1] : ListaApoiadores[ListaApoiadores.Count - 1]);
        }

        private void ApoiadorProximo(object obj)
        {
            int ElementoAtual = ListaApoiadores.FindIndex(x => x.Contains(Apoiadores));
            // With two entries, stepping forward simply alternates between index 0 and index 1.
            Apoiadores = ((ElementoAtual + 1) != ListaApoiadores.Count ? ListaApoiadores[ElementoAtual + 1] : ListaApoiadores[0]);
        }
    }
}
