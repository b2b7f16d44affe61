/*
 * Runs each platform-version check once from the command line and prints the results. It registers
 * the API services from environment configuration and opens one scope. It then builds a separate
 * PlatformVersionServices instance and refreshes it with CheckPlatformVersion before repeating the
 * checks on it, because the tests expect that instance to reject everything until its first
 * refresh.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Sellerix.PlatformVersion.Services;
using Sellerix.PlatformVersions.Services;
using System;
using System.Linq;

// An API host's part: the connection string from ConnectionStrings__PlatformVersions, one request scope.
// Arguments: IP PLATFORM VERSION CAMERA_KEY_HEX [FILE=HASH_HEX ...]
var services = new ServiceCollection().AddLogging(x => x.AddConsole().AddFilter("Microsoft.EntityFrameworkCore", LogLevel.Warning));
// Environment-variable configuration turns a double underscore into a colon, so the connection
// string is read from ConnectionStrings:PlatformVersions.
services.AddPlatformVersionForApi(new ConfigurationBuilder().AddEnvironmentVariables().Build());
using var provider = services.BuildServiceProvider();
using var scope = provider.CreateScope();

string ip = args[0], version = args[2];
byte platform = byte.Parse(args[1]);
var key = Convert.FromHexString(args[3]);
// Each extra argument is split on '='. For example, a.dll=0A0B gives key a.dll and bytes 0x0A
// 0x0B. A repeated file name makes ToDictionary throw, and an argument without '=' fails at x[1].
var files = args.Skip(4).Select(x => x.Split('=')).ToDictionary(x => x[0], x => Convert.FromHexString(x[1]));

var versions = scope.ServiceProvider.GetRequiredService<IPlatformVersionServices>();
var hashes = scope.ServiceProvider.GetRequiredService<IPlatformHashServices>();
Console.WriteLine($"IsMaintenance: {versions.IsMaintenance}");
Console.WriteLine($"IsWhiteIP: {versions.IsWhiteIP(ip)}");
Console.WriteLine($"IsValidClientPlatformVersion: {versions.IsValidClientPlatformVersion(platform, version)}");
Console.WriteLine($"IsValidHKeys: {hashes.IsValidHKeys(platform, key)}");
Console.WriteLine($"IsValidFileHashes: {hashes.IsValidFileHashes(platform, version, files)}");

var cached = ActivatorUtilities.CreateInstance<PlatformVersionServices>(scope.ServiceProvider);
Console.WriteLine($"CheckPlatformVersion: {cached.CheckPlatformVersion()}");
Console.WriteLine($"Cached IsMaintenance: {cached.IsMaintenance}");
Console.WriteLine($"Cached IsWhiteIP: {cached.IsWhiteIP(ip)}");
Console.WriteLine($"Cached IsValidClientPlatformVersion: {cached.IsValidClientPlatformVersion(platform, version)}");
