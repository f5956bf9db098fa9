// Stand-in for the app's web service, which cannot be had here: answers the app's calls on
// loopback, keeping accounts, projects, categories and entries in memory.
FinanceService.Service.Build(args).Run();
