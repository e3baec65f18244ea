/*
 * SQLite-mapped athlete record whose Id the database assigns on insert; the import date is stored
 * as ticks by the connection settings.
 */
using System;
using SQLite;

namespace EllaBex.Models
{
    public class Atleta
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }
        public string RegistrationCode { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string SizeTShirt { get; set; }
        public string cpf { get; set; }
        public DateTime Date_Import { get; set; }
	}
}
