/*
 * Calls the remote API through Seltara to refresh the local feed cache, fetch an athlete and
 * confirm attendance. SyncFeed and GetAtleta treat a null response as success, leaving local data
 * untouched.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using EllaBex.Models;
using System.Threading.Tasks;
using System.Net.Http;

namespace EllaBex.Services
{
    public class Servicos
    {
        public async Task<bool> SyncFeed(int idUltimoFeed)
        {
            var api = new Seltara();

            dynamic ret = await api.GetJsonAsync($"Feed/", "");

            if(ret == null)
            {
                return true;
            }

            using (DataBaseSeltara<Item> banco = new DataBaseSeltara<Item>())
            {
                // The feed table is emptied before inserting, so the lookup below skips only items
                // whose Id already appeared earlier in this same response.
                banco.ExcluirTodos();

                List<Item> listaItens = JsonConvert.DeserializeObject<List<Item>>(ret);                

                foreach (var objeto in listaItens)
                {
                  if(banco.BuscarItemPorId(objeto.Id) == null)
                  {
                        // Zeroing the local key lets the auto-increment column assign a fresh one.
                        objeto.IdItem = 0;
                        banco.Novo(objeto);
                  }
                }
                return true;
            }           
        }

        public async Task<bool> GetAtleta(string registrationCode)
        {
            var api = new Seltara();

            dynamic ret = await api.GetJsonAsync($"Runners/{registrationCode}", "");

            if (ret == null)
            {
                return true;
            }

            using (DataBaseSeltara<Atleta> banco = new DataBaseSeltara<Atleta>())
            {
                banco.BuscarTodos<Atleta>();
                return true;
            }
        }

        public static async Task<dynamic> ConfirmarPresenca(Atleta atleta)
        {
            var api = new Seltara();

            dynamic ret = await api.PutJsonAsync($"Runners/", "", atleta);

            // Maps a non-empty body to itself, an empty body to "204", and null to null.
            if (ret != null && !string.IsNullOrEmpty(ret))
                return ret;

            if (string.IsNullOrEmpty(ret) && ret != null)
                return "204";

            return null;
        }

    }
}
