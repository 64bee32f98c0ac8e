/*
 * Supplies an extension query over the context's Children that eagerly loads each child's Family
 * along with it.
 */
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
            return context.Children.Include("Family");
        }
    }
}
