/*
 * Runs one round trip against the database named by the MELLELIX_DB environment variable, or a
 * local default when it is unset, and prints the stored user.
 */
using System;
using Mellelix.DataAccess;
using Mellelix.DataObjects;

// Saves a user through the library's session and reads it back through DASecurity.
var connectionString = Environment.GetEnvironmentVariable("MELLELIX_DB")
    ?? "Server=localhost;Database=mellelix;User ID=mellelix;Password=mellelix";
var security = new DASecurity(connectionString);

// The Ticks suffix gives each run a new username, so the read below finds this run's row.
var username = "example-" + DateTime.Now.Ticks;
using (var session = security.OpenSession())
using (var tran = session.BeginTransaction())
{
    session.Save(new DOUser { Username = username, IsActive = true, IsDeleted = false });
    tran.Commit();
}

var user = security.GetUserByUsername(username);
Console.WriteLine($"User {user.UserID}: {user.Username} (active: {user.IsActive})");
