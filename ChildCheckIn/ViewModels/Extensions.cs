using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ChildCheckIn.Data;
using ChildCheckIn.Models;
using Microsoft.Win32;
using GarsaNor;

namespace ChildCheckIn.ViewModels
{
    public static class Extensions
    {
        public static IQueryable<Child> ChildWithFamily(this IXVOTRAEntities context)
        {
            // The cast to DbQuery is needed because Include(string) is defined there, not on
            // DbSet's IQueryable view. It throws InvalidCastException if Children is not a
            // DbQuery.
            return ((DbQuery<Child>)context.Children).Include("Family");
        }
    }
}
