# Builds the three parts into build/, then runs the tests.
all:
	dotnet build BolPrinterInstaller.slnx

test: all
	dotnet test BolPrinterInstaller.slnx --no-build

.PHONY: all test
