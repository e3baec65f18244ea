/*
 * Registers Config for the dependency service; its DiretorioDB returns an EllaBex folder under
 * local application data, creating it first if it is missing.
 */
using System;
using System.IO;
using Xamarin.Forms;

[assembly: Dependency(typeof(EllaBex.Services.Config))]
namespace EllaBex.Services
{
    public class Config : IConfig
    {
        public string DiretorioDB
        {
            get
            {
                var diretorio = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EllaBex");
                Directory.CreateDirectory(diretorio);
                return diretorio;
            }
        }
    }
}
