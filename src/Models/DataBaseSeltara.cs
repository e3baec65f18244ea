/*
 * Wraps one SQLite connection to a shared database file and creates the Item and Atleta tables on
 * every construction. It offers insert, update, delete-all and read helpers for the type
 * parameter. Callers open it in a using block so Dispose closes the connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using SQLite;
using System.IO;

namespace EllaBex.Models
{
    public class DataBaseSeltara<T> : IDisposable where T : class
    {
        public SQLiteConnection _conexao;

        public DataBaseSeltara()
        {
            string DiretorioDB = DependencyService.Get<IConfig>().DiretorioDB;
            // DateTime values are stored as ticks, and the Create flag makes the file on first
            // use.
            _conexao = new SQLiteConnection(Path.Combine(DiretorioDB, "seltaraRunNight.bd3"), SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, storeDateTimeAsTicks: true);

            _conexao.CreateTable<Item>();
            _conexao.CreateTable<Atleta>();
        }

        public void Novo(T tobject)
        {
            _conexao.Insert(tobject);
        }

        public void Novo(List<T> listObjects)
        {
            _conexao.InsertAll(listObjects);
        }

        public void Update(T tobject)
        {
            _conexao.Update(tobject);
        }

        public void Salvar(List<T> listObjects)
        {
            _conexao.UpdateAll(listObjects);
        }

        public int ExcluirTodos()
        {
            var ret = _conexao.DeleteAll<T>();

            return ret;
        }

        /// <summary>
        /// This method declares its own T, independent of the class's, and copies every row of that
        /// table into a new list.
        /// </summary>
        public List<T> BuscarTodos<T>() where T : new()
        {
            var query = _conexao.Table<T>();
            List<T> list = new List<T>();
            foreach (T item in query)
                list.Add(item);

            return list;
        }

        public Item BuscarItemPorId(int Id)
        {
            var query = _conexao.Table<Item>().SingleOrDefault(x => x.Id == Id);
            return query;
        }

        public void Dispose()
        {
            _conexao.Dispose();
        }
    }
}
