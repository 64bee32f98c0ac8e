/*
 * Defines the Entity Framework database-first context that exposes a DbSet for each entity in the
 * namespace. It can be built from a named config connection or from a plain SQL Server connection
 * string. The string-based constructor stores that string in the static ConnectionString, which
 * the public GetSqlConnection() also reads, so every instance and caller shares the most recently
 * passed value.
 */
namespace ChildCheckIn.Data
{

using System;
using System.Data.Entity;
using System.Data.Entity.Core.EntityClient;
using System.Data.Common;


using System.Data.Entity.Infrastructure;

/// <summary>
/// The model comes from the ChildCheckIn csdl, ssdl and msl metadata resources, not from code-first
/// conventions.
/// </summary>
public class IXVOTRAEntities : DbContext
{
    /// <summary>
    /// Static and shared by all instances. The string-based constructor overwrites it, and
    /// GetSqlConnection() reads whatever was set last.
    /// </summary>
    public static string ConnectionString;
    /// <summary>
    /// Looks up a connection string named IXVOTRAEntities in the application configuration.
    /// </summary>
    public IXVOTRAEntities()
        : base("name=IXVOTRAEntities")
    {
    }

    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
        // Entity Framework raises this when it would build the model by code-first conventions. It
        // stops the context from running without the mapping metadata.
        throw new UnintentionalCodeFirstException();
    }

    public virtual DbSet<AppSettingsChildCheckIn> AppSettingsChildCheckIns { get; set; }
    public virtual DbSet<CheckInTime> CheckInTimes { get; set; }
    public virtual DbSet<Child> Children { get; set; }
    public virtual DbSet<Class> Classes { get; set; }
    public virtual DbSet<Family> Families { get; set; }
    public virtual DbSet<ZipCode> ZipCodes { get; set; }
    public virtual DbSet<Version> Versions { get; set; }
    public virtual DbSet<FamilyCheckIn> FamilyCheckIns { get; set; }
    public virtual DbSet<ChildCheckIn> ChildCheckIns { get; set; }
    public virtual DbSet<Program> Programs { get; set; }
    public virtual DbSet<Contribution> Contributions { get; set; }
    public virtual DbSet<Pledge> Pledges { get; set; }
    public virtual DbSet<WorkerCheckIn> WorkerCheckIns { get; set; }
    public virtual DbSet<Worker> Workers { get; set; }
    /// <summary>
    /// GetSqlConnection runs before the body, because the base call needs the connection first.
    /// Passing true lets the context own, and so dispose, that connection.
    /// </summary>
    public IXVOTRAEntities(string connectionString) : base(GetSqlConnection(connectionString), true)
    {
        ConnectionString = connectionString;
    }
    private static DbConnection GetSqlConnection(string connectionString)
    {
        // Sets the shared string before delegating, because the parameterless overload reads only
        // the static field.
        ConnectionString = connectionString;
        return GetSqlConnection();
    }
    public static DbConnection GetSqlConnection()
    {
        var entityBuilder = new EntityConnectionStringBuilder
        {
            Provider = "System.Data.SqlClient",
            ProviderConnectionString = ConnectionString,
            Metadata = "res://*/ChildCheckIn.csdl|res://*/ChildCheckIn.ssdl|res://*/ChildCheckIn.msl"
        };
        return new EntityConnection(entityBuilder.ToString());
    }
}
}
