/*
 * Links an image path to an AWB number with a completion flag; Id is keyed through
 * DataAnnotations, not the SQLite attribute.
 */
using System.ComponentModel.DataAnnotations;

namespace Logistics.Model
{
    public class ClsPod
    {
        [Key]
        public int Id { get; set; }
        public string ImagePath { get; set; }
        public string AWBNo { get; set; }
        public bool CompleteStatus { get; set; }
    }
}
